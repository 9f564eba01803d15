#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/NetworkInterfaces")]
    public partial class NetworkInterfacesNetworkInterface {
        
        private int networkInterfaceIdField;
        
        private string mlfbField;
        
        private string interfaceNameField;
        
        private string networkTypeField;
        
        private int sortField;
        
        private bool runningModeMasterField;
        
        private bool runningModeSlaveField;
        
        private int slavesField;
        
        private int hwKonfigSubSlotField;
        
        private string nameInGraficField;
        
        private bool virtualInterfaceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NetworkInterfaceId {
            get {
                return this.networkInterfaceIdField;
            }
            set {
                this.networkInterfaceIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Mlfb {
            get {
                return this.mlfbField;
            }
            set {
                this.mlfbField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InterfaceName {
            get {
                return this.interfaceNameField;
            }
            set {
                this.interfaceNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NetworkType {
            get {
                return this.networkTypeField;
            }
            set {
                this.networkTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Sort {
            get {
                return this.sortField;
            }
            set {
                this.sortField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RunningModeMaster {
            get {
                return this.runningModeMasterField;
            }
            set {
                this.runningModeMasterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RunningModeSlave {
            get {
                return this.runningModeSlaveField;
            }
            set {
                this.runningModeSlaveField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Slaves {
            get {
                return this.slavesField;
            }
            set {
                this.slavesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int HwKonfigSubSlot {
            get {
                return this.hwKonfigSubSlotField;
            }
            set {
                this.hwKonfigSubSlotField = value;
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

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool VirtualInterface {
            get {
                return this.virtualInterfaceField;
            }
            set {
                this.virtualInterfaceField = value;
            }
        }
    }
}

#pragma warning restore 1591
