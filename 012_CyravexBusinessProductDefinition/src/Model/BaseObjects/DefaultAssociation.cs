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
    public partial class DefaultAssociation : global::Cyravex.Business.ProductDefinition.Model.Associations.IdentifiableAssociation
    {

        /// <summary>
        /// Persisted flag carried by this association record. The getter reads the backing field
        /// directly.
        /// </summary>
        [PersistentAttribute]
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                // When NotificationEnabled is false, the field is assigned directly.
                // SetPropertyValue, and any change handling it does, is then skipped for this
                // write.
                if (NotificationEnabled) SetPropertyValue(() => IsDefault, value, ref _isDefault);
                else _isDefault = value;
            }
        }

        #region meta_business_inlines

        public DefaultAssociation() { }
        /// <summary>
        /// Passes typeName and initializeId unchanged to the IdentifiableAssociation constructor.
        /// This type adds no setup of its own.
        /// </summary>
        public DefaultAssociation(string typeName, bool initializeId) : base(typeName, initializeId) { }
        /// <summary>
        /// Serialization constructor. It defers entirely to the base type and restores nothing
        /// itself.
        /// </summary>
        protected DefaultAssociation(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
