#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/ArticlesDeviceTypes")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/ArticlesDeviceTypes", IsNullable=false)]
    public partial class ArticlesDeviceTypes {
        
        private ArticlesDeviceTypesArticlesDeviceType[] articlesDeviceTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ArticlesDeviceType")]
        public ArticlesDeviceTypesArticlesDeviceType[] ArticlesDeviceType {
            get {
                return this.articlesDeviceTypeField;
            }
            set {
                this.articlesDeviceTypeField = value;
            }
        }
    }
}

#pragma warning restore 1591
