#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/TechnicalValues")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/TechnicalValues", IsNullable=false)]
    public partial class TechnicalValues {
        
        private TechnicalValuesTechnicalValue[] technicalValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TechnicalValue")]
        public TechnicalValuesTechnicalValue[] TechnicalValue {
            get {
                return this.technicalValueField;
            }
            set {
                this.technicalValueField = value;
            }
        }
    }
}

#pragma warning restore 1591
