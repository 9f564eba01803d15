namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Graph;
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// OptionValue class
    /// </summary>
    [Serializable]
    public abstract class OptionValue : ProductDefinitionElement, ISorting
    {
        /// <summary>
        /// The selected
        /// </summary>
        private bool _selected;

        /// <summary>
        /// The sorting order
        /// </summary>
        private int _sorting;

        /// <summary>
        /// The user selected
        /// </summary>
        private bool _userSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionValue"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected OptionValue(string name)
            : base(name)
        {
            // Every constructor except the deserialization one starts the value unselected. The
            // deserialization constructor does not set Selected.
            this.Selected = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionValue"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        protected OptionValue(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {
            this.Selected = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionValue" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        protected OptionValue(string name, bool active, bool visible)
            : base(name, active, visible)
        {
            this.Selected = false;
            // Only this constructor records the passed flags as DefaultActive and DefaultVisible.
            this.DefaultActive = active;
            this.DefaultVisible = visible;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object" /> class.
        /// </summary>
        protected OptionValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OptionValue"/> is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if selected; otherwise, <c>false</c>.
        /// </value>
        [Variable]
        [Persistent(false)]
        public bool Selected
        {
            get { return this._selected; }
            set { this.SetPropertyValue(() => this.Selected, value, ref this._selected); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [user selected].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [user selected]; otherwise, <c>false</c>.
        /// </value>
        [Persistent(false)]
        public bool UserSelected
        {
            get { return this._userSelected; }
            set
            {
                // Selected is written first, so a user choice always drives the current selection.
                // Assigning false therefore also deselects the value.
                this.Selected = value;
                this.SetPropertyValue(() => this.UserSelected, value, ref this._userSelected);
            }
        }

        /// <summary>
        /// Gets or sets the sorting.
        /// </summary>
        /// <value>
        /// The sorting.
        /// </value>
        [Persistent]
        public int Sorting
        {
            get { return this._sorting; }
            set { this.SetPropertyValue(() => this.Sorting, value, ref this._sorting); }
        }

        /// <summary>
        /// Determines whether [is default or user selected].
        /// </summary>
        /// <returns>
        /// 	<c>True</c> if [is default or user selected]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDefaultOrUserSelected()
        {
            // A user selection wins. Otherwise the value counts as selected when the edge from its
            // parent marks it as default.
            return this.UserSelected ? this.UserSelected : this.IsDefault();
        }

        /// <summary>
        /// Determines whether this instance is default.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is default; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDefault()
        {
            var edgeToParent = this.GetEdgeToParent();

            // Returns false when there is no incoming edge or when the first one is not a
            // DefaultAssociation.
            return null != edgeToParent && edgeToParent.IsDefault;
        }

        /// <summary>
        /// Gets the edge to parent.
        /// </summary>
        /// <returns></returns>
        private DefaultAssociation GetEdgeToParent()
        {
            // Only the first incoming edge, of any aggregation type, is examined. Further parents
            // are ignored.
            return this.GetIncomingEdges(AggregationType.Any).FirstOrDefault() as DefaultAssociation;
        }
    }
}
