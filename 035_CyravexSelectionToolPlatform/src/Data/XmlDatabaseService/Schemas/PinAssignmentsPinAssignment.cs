#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/PinAssignments")]
    public partial class PinAssignmentsPinAssignment {
        
        private string mlfbField;
        
        private string tablePositionField;
        
        private string tablePositionTextField;
        
        private string mappingField;
        
        private string mappingValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Mlfb {
            get {
                return this.mlfbField;
            }
            set {
                this.mlfbField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TablePosition {
            get {
                return this.tablePositionField;
            }
            set {
                this.tablePositionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TablePositionText {
            get {
                return this.tablePositionTextField;
            }
            set {
                this.tablePositionTextField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Mapping {
            get {
                return this.mappingField;
            }
            set {
                this.mappingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MappingValue {
            get {
                return this.mappingValueField;
            }
            set {
                this.mappingValueField = value;
            }
        }
    }
}

#pragma warning restore 1591
