namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RoleFamilyType : CAEXObject {
        private RoleFamilyType[] roleClassField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RoleClass")]
        public RoleFamilyType[] RoleClass {
            get {
                return this.roleClassField;
            }
            set {
                this.roleClassField = value;
            }
        }
    }
}
