#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/GraphicTemplatesAreas")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/GraphicTemplatesAreas", IsNullable=false)]
    public partial class GraphicTemplatesAreas {
        
        private GraphicTemplatesAreasGraphicTemplatesArea[] graphicTemplatesAreaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GraphicTemplatesArea")]
        public GraphicTemplatesAreasGraphicTemplatesArea[] GraphicTemplatesArea {
            get {
                return this.graphicTemplatesAreaField;
            }
            set {
                this.graphicTemplatesAreaField = value;
            }
        }
    }
}

#pragma warning restore 1591
