#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/SlotProperties")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/SlotProperties", IsNullable=false)]
    public partial class SlotProperties {
        
        private SlotPropertiesSlotProperty[] slotPropertyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SlotProperty")]
        public SlotPropertiesSlotProperty[] SlotProperty {
            get {
                return this.slotPropertyField;
            }
            set {
                this.slotPropertyField = value;
            }
        }
    }
}

#pragma warning restore 1591
