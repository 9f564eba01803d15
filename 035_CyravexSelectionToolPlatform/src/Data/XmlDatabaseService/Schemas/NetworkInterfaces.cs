#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/NetworkInterfaces")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/NetworkInterfaces", IsNullable=false)]
    public partial class NetworkInterfaces {
        
        private NetworkInterfacesNetworkInterface[] networkInterfaceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NetworkInterface")]
        public NetworkInterfacesNetworkInterface[] NetworkInterface {
            get {
                return this.networkInterfaceField;
            }
            set {
                this.networkInterfaceField = value;
            }
        }
    }
}

#pragma warning restore 1591
