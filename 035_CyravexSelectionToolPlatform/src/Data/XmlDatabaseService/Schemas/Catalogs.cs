#pragma warning disable 1591

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cyravex.de/XmlData/Catalogs")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.cyravex.de/XmlData/Catalogs", IsNullable=false)]
    public partial class Catalogs {
        
        private CatalogsCatalog[] catalogField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Catalog")]
        public CatalogsCatalog[] Catalog {
            get {
                return this.catalogField;
            }
            set {
                this.catalogField = value;
            }
        }
    }
}

#pragma warning restore 1591
