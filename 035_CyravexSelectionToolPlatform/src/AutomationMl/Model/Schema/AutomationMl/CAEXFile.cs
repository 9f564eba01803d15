namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CAEXFile : CAEXBasicObject {
        private CAEXFileInstanceHierarchy[] instanceHierarchyField;
        
        private CAEXFileRoleClassLib[] roleClassLibField;
        
        private CAEXFileSystemUnitClassLib[] systemUnitClassLibField;
        
        private string fileNameField;
        
        private string schemaVersionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InstanceHierarchy")]
        public CAEXFileInstanceHierarchy[] InstanceHierarchy {
            get {
                return this.instanceHierarchyField;
            }
            set {
                this.instanceHierarchyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RoleClassLib")]
        public CAEXFileRoleClassLib[] RoleClassLib {
            get {
                return this.roleClassLibField;
            }
            set {
                this.roleClassLibField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SystemUnitClassLib")]
        public CAEXFileSystemUnitClassLib[] SystemUnitClassLib {
            get {
                return this.systemUnitClassLibField;
            }
            set {
                this.systemUnitClassLibField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SchemaVersion {
            get {
                return this.schemaVersionField;
            }
            set {
                this.schemaVersionField = value;
            }
        }
    }
}
