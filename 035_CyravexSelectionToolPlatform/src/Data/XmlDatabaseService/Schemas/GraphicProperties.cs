#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/GraphicProperties")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/GraphicProperties", IsNullable=false)]
    public partial class GraphicProperties {
        
        private GraphicPropertiesGraphicProperty[] graphicPropertyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GraphicProperty")]
        public GraphicPropertiesGraphicProperty[] GraphicProperty {
            get {
                return this.graphicPropertyField;
            }
            set {
                this.graphicPropertyField = value;
            }
        }
    }
}

#pragma warning restore 1591
