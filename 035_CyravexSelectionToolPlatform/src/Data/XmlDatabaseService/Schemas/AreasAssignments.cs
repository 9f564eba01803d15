#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/AreasAssignments")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/AreasAssignments", IsNullable=false)]
    public partial class AreasAssignments {
        
        private AreasAssignmentsAreasAssignment[] areasAssignmentField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AreasAssignment")]
        public AreasAssignmentsAreasAssignment[] AreasAssignment {
            get {
                return this.areasAssignmentField;
            }
            set {
                this.areasAssignmentField = value;
            }
        }
    }
}

#pragma warning restore 1591
