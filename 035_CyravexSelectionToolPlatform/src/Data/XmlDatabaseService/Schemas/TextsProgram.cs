#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/TextsProgram")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/TextsProgram", IsNullable=false)]
    public partial class TextsProgram {
        
        private TextsProgramTextsProgram[] textsProgram1Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TextsProgram")]
        public TextsProgramTextsProgram[] TextsProgram1 {
            get {
                return this.textsProgram1Field;
            }
            set {
                this.textsProgram1Field = value;
            }
        }
    }
}

#pragma warning restore 1591
