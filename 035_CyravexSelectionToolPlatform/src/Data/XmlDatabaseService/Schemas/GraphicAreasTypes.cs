#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/GraphicAreasTypes")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/GraphicAreasTypes", IsNullable=false)]
    public partial class GraphicAreasTypes {
        
        private GraphicAreasTypesGraphicAreasType[] graphicAreasTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GraphicAreasType")]
        public GraphicAreasTypesGraphicAreasType[] GraphicAreasType {
            get {
                return this.graphicAreasTypeField;
            }
            set {
                this.graphicAreasTypeField = value;
            }
        }
    }
}

#pragma warning restore 1591
