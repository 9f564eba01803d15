#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/NetworkPorts")]
    public partial class NetworkPortsNetworkPort {
        
        private int networkInterfacesIdField;
        
        private string networkPortNameField;
        
        private int networkPortSortField;
        
        private string plugTypeGroupField;
        
        private string nameInGraficField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NetworkInterfacesId {
            get {
                return this.networkInterfacesIdField;
            }
            set {
                this.networkInterfacesIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NetworkPortName {
            get {
                return this.networkPortNameField;
            }
            set {
                this.networkPortNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NetworkPortSort {
            get {
                return this.networkPortSortField;
            }
            set {
                this.networkPortSortField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PlugTypeGroup {
            get {
                return this.plugTypeGroupField;
            }
            set {
                this.plugTypeGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NameInGrafic {
            get {
                return this.nameInGraficField;
            }
            set {
                this.nameInGraficField = value;
            }
        }
    }
}

#pragma warning restore 1591
