#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/PropertyKeys")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/PropertyKeys", IsNullable=false)]
    public partial class PropertyKeys {
        
        private PropertyKeysPropertyKey[] propertyKeyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PropertyKey")]
        public PropertyKeysPropertyKey[] PropertyKey {
            get {
                return this.propertyKeyField;
            }
            set {
                this.propertyKeyField = value;
            }
        }
    }
}

#pragma warning restore 1591
