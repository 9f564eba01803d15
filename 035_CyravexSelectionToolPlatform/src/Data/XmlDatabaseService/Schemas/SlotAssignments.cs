#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/SlotAssignments")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/SlotAssignments", IsNullable=false)]
    public partial class SlotAssignments {
        
        private SlotAssignmentsSlotAssignment[] slotAssignmentField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SlotAssignment")]
        public SlotAssignmentsSlotAssignment[] SlotAssignment {
            get {
                return this.slotAssignmentField;
            }
            set {
                this.slotAssignmentField = value;
            }
        }
    }
}

#pragma warning restore 1591
