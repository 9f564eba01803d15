// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.BaseObjects
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public abstract partial class DeliveryElement : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.InputElement
    {

        /// <summary>
        /// Persisted flag. Unlike DefaultAssociation.IsDefault, every write goes through
        /// SetPropertyValue, with no NotificationEnabled bypass.
        /// </summary>
        [PersistentAttribute]
        public bool Delivery
        {
            get { return _delivery; }
            set
            {
                SetPropertyValue(() => Delivery, value, ref _delivery);
            }
        }

        #region meta_business_inlines

        /// <summary>
        /// Internal parameterless constructor, so only code inside this assembly can build a
        /// derived instance without a name.
        /// </summary>
        internal DeliveryElement() { }
        protected DeliveryElement(string name) : base(name) { }
        protected DeliveryElement(string name, string typeName, bool initializeId) : base(name, typeName, initializeId) { }

        /// <summary>
        /// Runs the name-only constructor first, then assigns Delivery through the property setter,
        /// so the value passes through SetPropertyValue.
        /// </summary>
        protected DeliveryElement(string name, bool delivery) : this(name)
        {
            Delivery = delivery;
        }

        /// <summary>
        /// Serialization constructor that defers wholly to the base type.
        /// </summary>
        protected DeliveryElement(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
