#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/TechnicalValueTexts")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/TechnicalValueTexts", IsNullable=false)]
    public partial class TechnicalValueTexts {
        
        private TechnicalValueTextsTechnicalValueText[] technicalValueTextField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TechnicalValueText")]
        public TechnicalValueTextsTechnicalValueText[] TechnicalValueText {
            get {
                return this.technicalValueTextField;
            }
            set {
                this.technicalValueTextField = value;
            }
        }
    }
}

#pragma warning restore 1591
