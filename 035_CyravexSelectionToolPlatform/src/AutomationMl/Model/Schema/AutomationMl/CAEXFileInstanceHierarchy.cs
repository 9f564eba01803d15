namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class CAEXFileInstanceHierarchy : CAEXObject {
        private InternalElementType[] internalElementField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InternalElement")]
        public InternalElementType[] InternalElement {
            get {
                return this.internalElementField;
            }
            set {
                this.internalElementField = value;
            }
        }
    }
}
