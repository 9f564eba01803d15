#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/ArticleImages")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/ArticleImages", IsNullable=false)]
    public partial class ArticleImages {
        
        private ArticleImagesArticleImage[] articleImageField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ArticleImage")]
        public ArticleImagesArticleImage[] ArticleImage {
            get {
                return this.articleImageField;
            }
            set {
                this.articleImageField = value;
            }
        }
    }
}

#pragma warning restore 1591
