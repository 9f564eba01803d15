// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Attributes;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.BaseObjects
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public abstract partial class ProductDefinitionElement : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.DeliveryElement
    {

        /// <summary>
        /// Current activity state. It is marked Variable and PersistentAttribute(false), while
        /// DefaultActive carries a plain PersistentAttribute.
        /// </summary>
        [Variable]
        [PersistentAttribute(false)]
        public bool Active
        {
            get { return _active; }
            set
            {
                SetPropertyValue(() => Active, value, ref _active);
            }
        }

        [PersistentAttribute]
        public bool DefaultActive
        {
            get { return _defaultActive; }
            set
            {
                SetPropertyValue(() => DefaultActive, value, ref _defaultActive);
                // Setting the default also overwrites the current Active value. For example,
                // DefaultActive = false turns an element that is currently active into an inactive
                // one.
                Active = value;
            }
        }

        [PersistentAttribute]
        public bool DefaultVisible
        {
            get { return _defaultVisible; }
            set
            {
                SetPropertyValue(() => DefaultVisible, value, ref _defaultVisible);
                // Setting the default also overwrites Visible. Because Visible is virtual, a
                // derived override runs here too.
                Visible = value;
            }
        }

        /// <summary>
        /// Virtual, so a derived type's override also runs when DefaultVisible or
        /// ResetToUserOrDefault assigns it.
        /// </summary>
        [Variable]
        [PersistentAttribute(false)]
        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                SetPropertyValue(() => Visible, value, ref _visible);
            }
        }

        #region meta_business_inlines

        /// <summary>
        /// Passes true as the delivery argument, so every element built through this constructor
        /// starts with Delivery set.
        /// </summary>
        protected ProductDefinitionElement(string name) : base(name, true) { }
        protected ProductDefinitionElement(string name, string typeName, bool initializeId) : base(name, typeName, initializeId) { }

        /// <summary>
        /// Sets Active and Visible without touching DefaultActive or DefaultVisible. A later
        /// ResetToUserOrDefault therefore replaces these values with the defaults.
        /// </summary>
        protected ProductDefinitionElement(string name, bool active, bool visible)
            : this(name)
        {
            Active = active;
            Visible = visible;
        }

        protected ProductDefinitionElement(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Copies DefaultVisible into Visible and DefaultActive into Active. For example, if Active
        /// was switched to false while DefaultActive is true, Active becomes true again.
        /// </summary>
        public virtual void ResetToUserOrDefault()
        {
            Visible = this.DefaultVisible;
            Active = this.DefaultActive;
        }

        #endregion

    }
}
