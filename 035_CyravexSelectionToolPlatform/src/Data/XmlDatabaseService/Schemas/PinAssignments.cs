#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/PinAssignments")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/PinAssignments", IsNullable=false)]
    public partial class PinAssignments {
        
        private PinAssignmentsPinAssignment[] pinAssignmentField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PinAssignment")]
        public PinAssignmentsPinAssignment[] PinAssignment {
            get {
                return this.pinAssignmentField;
            }
            set {
                this.pinAssignmentField = value;
            }
        }
    }
}

#pragma warning restore 1591
