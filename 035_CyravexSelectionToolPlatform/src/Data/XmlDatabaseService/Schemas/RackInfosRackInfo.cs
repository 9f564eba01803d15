#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/RackInfos")]
    public partial class RackInfosRackInfo {
        
        private int rackInfoIDField;
        
        private string rackMlfbField;
        
        private string deviceTypeField;
        
        private string rackTypeField;
        
        private string slotNameField;
        
        private int slotSortField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RackInfoID {
            get {
                return this.rackInfoIDField;
            }
            set {
                this.rackInfoIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RackMlfb {
            get {
                return this.rackMlfbField;
            }
            set {
                this.rackMlfbField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DeviceType {
            get {
                return this.deviceTypeField;
            }
            set {
                this.deviceTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RackType {
            get {
                return this.rackTypeField;
            }
            set {
                this.rackTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SlotName {
            get {
                return this.slotNameField;
            }
            set {
                this.slotNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int SlotSort {
            get {
                return this.slotSortField;
            }
            set {
                this.slotSortField = value;
            }
        }
    }
}

#pragma warning restore 1591
