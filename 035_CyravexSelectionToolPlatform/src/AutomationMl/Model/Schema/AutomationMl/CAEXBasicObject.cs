namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CAEXObject))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CAEXBasicObject {
        private object[] additionalInformationField;
        
        private ChangeMode changeModeField;
        
        public CAEXBasicObject() {
            this.changeModeField = ChangeMode.state;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AdditionalInformation")]
        public object[] AdditionalInformation {
            get {
                return this.additionalInformationField;
            }
            set {
                this.additionalInformationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ChangeMode.state)]
        public ChangeMode ChangeMode {
            get {
                return this.changeModeField;
            }
            set {
                this.changeModeField = value;
            }
        }
    }
}
