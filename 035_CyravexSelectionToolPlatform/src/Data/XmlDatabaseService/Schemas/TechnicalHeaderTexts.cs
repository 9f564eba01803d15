#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/TechnicalHeaderTexts")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/TechnicalHeaderTexts", IsNullable=false)]
    public partial class TechnicalHeaderTexts {
        
        private TechnicalHeaderTextsTechnicalHeaderText[] technicalHeaderTextField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TechnicalHeaderText")]
        public TechnicalHeaderTextsTechnicalHeaderText[] TechnicalHeaderText {
            get {
                return this.technicalHeaderTextField;
            }
            set {
                this.technicalHeaderTextField = value;
            }
        }
    }
}

#pragma warning restore 1591
