#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/Substitutes")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/Substitutes", IsNullable=false)]
    public partial class Substitutes {
        
        private SubstitutesSubstitute[] substituteField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Substitute")]
        public SubstitutesSubstitute[] Substitute {
            get {
                return this.substituteField;
            }
            set {
                this.substituteField = value;
            }
        }
    }
}

#pragma warning restore 1591
