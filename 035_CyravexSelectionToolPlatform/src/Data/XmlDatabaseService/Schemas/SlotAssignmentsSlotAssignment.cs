#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/SlotAssignments")]
    public partial class SlotAssignmentsSlotAssignment {
        
        private int rackInfoIDField;
        
        private string moduleMlfbField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RackInfoID {
            get {
                return this.rackInfoIDField;
            }
            set {
                this.rackInfoIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleMlfb {
            get {
                return this.moduleMlfbField;
            }
            set {
                this.moduleMlfbField = value;
            }
        }
    }
}

#pragma warning restore 1591
