#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/ApplicationProperties")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/ApplicationProperties", IsNullable=false)]
    public partial class ApplicationProperties {
        
        private ApplicationPropertiesApplicationProperty[] applicationPropertyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationProperty")]
        public ApplicationPropertiesApplicationProperty[] ApplicationProperty {
            get {
                return this.applicationPropertyField;
            }
            set {
                this.applicationPropertyField = value;
            }
        }
    }
}

#pragma warning restore 1591
