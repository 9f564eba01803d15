#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/Articles")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/Articles", IsNullable=false)]
    public partial class Articles {
        
        private ArticlesArticle[] articleField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Article")]
        public ArticlesArticle[] Article {
            get {
                return this.articleField;
            }
            set {
                this.articleField = value;
            }
        }
    }
}

#pragma warning restore 1591
