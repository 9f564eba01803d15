#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/NetworkPorts")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/NetworkPorts", IsNullable=false)]
    public partial class NetworkPorts {
        
        private NetworkPortsNetworkPort[] networkPortField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NetworkPort")]
        public NetworkPortsNetworkPort[] NetworkPort {
            get {
                return this.networkPortField;
            }
            set {
                this.networkPortField = value;
            }
        }
    }
}

#pragma warning restore 1591
