#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/TechnicalValueUnits")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/TechnicalValueUnits", IsNullable=false)]
    public partial class TechnicalValueUnits {
        
        private TechnicalValueUnitsTechnicalValueUnit[] technicalValueUnitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TechnicalValueUnit")]
        public TechnicalValueUnitsTechnicalValueUnit[] TechnicalValueUnit {
            get {
                return this.technicalValueUnitField;
            }
            set {
                this.technicalValueUnitField = value;
            }
        }
    }
}

#pragma warning restore 1591
