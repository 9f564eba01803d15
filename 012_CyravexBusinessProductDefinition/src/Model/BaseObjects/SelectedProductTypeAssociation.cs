// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.BaseObjects
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public partial class SelectedProductTypeAssociation : global::Cyravex.Business.ProductDefinition.Model.Associations.IdentifiableAssociation
    {

        /// <summary>
        /// Always goes through SetPropertyValue, with no NotificationEnabled check, unlike
        /// DefaultAssociation.IsDefault. A new instance starts with IsSelected false.
        /// </summary>
        [PersistentAttribute]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                SetPropertyValue(() => IsSelected, value, ref _isSelected);
            }
        }

        #region meta_business_inlines

        public SelectedProductTypeAssociation() { }
        public SelectedProductTypeAssociation(string typeName, bool initializeId) : base(typeName, initializeId) { }
        protected SelectedProductTypeAssociation(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
