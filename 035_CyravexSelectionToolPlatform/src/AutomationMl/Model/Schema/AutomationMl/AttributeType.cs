namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AttributeType : CAEXObject {
        private object valueField;
        
        private string attributeDataTypeField;
        
        /// <remarks/>
        public object Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AttributeDataType {
            get {
                return this.attributeDataTypeField;
            }
            set {
                this.attributeDataTypeField = value;
            }
        }
    }
}
