#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/RackInfos")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/RackInfos", IsNullable=false)]
    public partial class RackInfos {
        
        private RackInfosRackInfo[] rackInfoField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RackInfo")]
        public RackInfosRackInfo[] RackInfo {
            get {
                return this.rackInfoField;
            }
            set {
                this.rackInfoField = value;
            }
        }
    }
}

#pragma warning restore 1591
