#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/Catalogs")]
    public partial class CatalogsCatalog {
        
        private string catalogItemIDField;
        
        private string catalogPositionField;
        
        private string catalogItemTypeField;
        
        private string deviceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CatalogItemID {
            get {
                return this.catalogItemIDField;
            }
            set {
                this.catalogItemIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CatalogPosition {
            get {
                return this.catalogPositionField;
            }
            set {
                this.catalogPositionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CatalogItemType {
            get {
                return this.catalogItemTypeField;
            }
            set {
                this.catalogItemTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
    }
}

#pragma warning restore 1591
