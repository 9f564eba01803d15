namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SystemUnitClassTypeInternalLink : CAEXObject {
        private string refPartnerSideAField;
        
        private string refPartnerSideBField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RefPartnerSideA {
            get {
                return this.refPartnerSideAField;
            }
            set {
                this.refPartnerSideAField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RefPartnerSideB {
            get {
                return this.refPartnerSideBField;
            }
            set {
                this.refPartnerSideBField = value;
            }
        }
    }
}
