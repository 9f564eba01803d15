namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InternalElementType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SystemUnitFamilyType))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SystemUnitClassType : CAEXObject {
        private AttributeType[] attributeField;
        
        private InterfaceClassType[] externalInterfaceField;
        
        private InternalElementType[] internalElementField;
        
        private SystemUnitClassTypeSupportedRoleClass[] supportedRoleClassField;
        
        private SystemUnitClassTypeInternalLink[] internalLinkField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Attribute")]
        public AttributeType[] Attribute {
            get {
                return this.attributeField;
            }
            set {
                this.attributeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExternalInterface")]
        public InterfaceClassType[] ExternalInterface {
            get {
                return this.externalInterfaceField;
            }
            set {
                this.externalInterfaceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InternalElement")]
        public InternalElementType[] InternalElement {
            get {
                return this.internalElementField;
            }
            set {
                this.internalElementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SupportedRoleClass")]
        public SystemUnitClassTypeSupportedRoleClass[] SupportedRoleClass {
            get {
                return this.supportedRoleClassField;
            }
            set {
                this.supportedRoleClassField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InternalLink")]
        public SystemUnitClassTypeInternalLink[] InternalLink {
            get {
                return this.internalLinkField;
            }
            set {
                this.internalLinkField = value;
            }
        }
    }
}
