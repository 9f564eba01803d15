namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Graph;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// Option class
    /// </summary>
    [Serializable]
    [DebuggerDisplay("OptionType={OptionType}, Value={Value}, DefaultValue={DefaultValue}, Name={Name}, Text={Text}")]
    public abstract class Option : ProductDefinitionElement, ISorting
    {
        /// <summary>
        /// Indicates that the option has received a user value.
        /// </summary>
        public bool HasUserValue { get; protected set; }
        /// <summary>
        /// The info URL
        /// </summary>
        private string _infoUrl;

        /// <summary>
        /// Indicates whether the option is internal or not
        /// </summary>
        private bool _internal;

        /// <summary>
        /// Indicates, whether this option is required.
        /// </summary>
        private bool _required;

        /// <summary>
        /// The sorting order
        /// </summary>
        private int _sorting;

        /// <summary>
        /// The text
        /// </summary>
        private string _text;

        /// <summary>
        /// The URL text
        /// </summary>
        private string _urlText;

        /// <summary>
        /// The user entered value
        /// </summary>
        private Value _userValue;

        /// <summary>
        /// The value
        /// </summary>
        private Value _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Option"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected Option(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Option"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        protected Option(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Option" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        protected Option(string name, bool active, bool visible)
            : base(name, active, visible)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object" /> class.
        /// </summary>
        protected Option(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets or sets the info URL.
        /// </summary>
        /// <value>
        /// The info URL.
        /// </value>
        [Persistent]
        public string InfoUrl
        {
            get { return this._infoUrl; }
            set { this.SetPropertyValue(() => this.InfoUrl, value, ref this._infoUrl); }
        }

        /// <summary>
        /// Gets or sets the flag, if the option is internal. If internal the option is not visible.
        /// </summary>
        [Persistent]
        public bool Internal
        {
            get { return this._internal; }

            set
            {
                this.SetPropertyValue(() => this.Internal, value, ref this._internal);

                // Setting Internal to true forces Active and Visible to false. Setting it back to
                // false leaves both as they are, so they must be restored separately.
                if (value)
                {
                    //if internal, the option is both not active and not visible
                    this.Active = false;
                    this.Visible = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the option.
        /// </summary>
        /// <value>
        /// The type of the option.
        /// </value>
        [Persistent]
        public OptionTypes OptionType { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating whether this option is required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is required; otherwise, <c>false</c>.
        /// </value>
        [Persistent]
        public bool Required
        {
            get { return this._required; }
            set { this.SetPropertyValue(() => Required, value, ref this._required); }
        }

        /// <summary>
        /// Gets the completion state.
        /// </summary>
        /// <value>
        /// The completion state.
        /// </value>
        public virtual CompletionState Status
        {
            get
            {
                var result = CompletionState.complete;

                // Only an option that is required, visible and active can be incomplete. Any other
                // option counts as complete whatever its value.
                if (this.Required && this.Visible && this.Active)
                {
                    // A required option with no Value object at all is incomplete.
                    if (this.Value is null)
                    {
                        result = CompletionState.incomplete;
                    }
                    else
                    {
                        // The && binds tighter than ||. The option is incomplete if the string
                        // value is the literal "Null", or if it is null or empty and the list
                        // value is null or has no items. A non-empty list therefore completes an
                        // option whose string value is empty.
                        if (this.Value.StringValue == "Null" ||
                            string.IsNullOrEmpty(this.Value.StringValue) &&
                            (this.Value.ListValue == null || (this.Value.ListValue != null && this.Value.ListValue.Count == 0)))
                        {
                            result = CompletionState.incomplete;
                        }
                    }
                }
                else
                {
                    result = CompletionState.complete;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        [Persistent]
        public string Text
        {
            get { return this._text; }
            set { this.SetPropertyValue(() => this.Text, value, ref this._text); }
        }

        /// <summary>
        /// Gets or sets the text of the URL.
        /// </summary>
        [Persistent]
        public string UrlText
        {
            get { return this._urlText; }
            set { this.SetPropertyValue(() => this.UrlText, value, ref this._urlText); }
        }

        /// <summary>
        /// Gets or sets the user entered value
        /// </summary>
        [Persistent(false)]
        public virtual Value UserValue
        {
            get { return this._userValue; }
            set
            {
                // HasUserValue is set on every assignment, even of null or of an unchanged value.
                // ResetUserValue relies on clearing it afterwards.
                this.SetPropertyValue(() => this.UserValue, value, ref this._userValue);
                this.HasUserValue = true;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [Variable]
        [Persistent(false)]
        public virtual Value Value
        {
            get { return this._value; }
            set { this.SetPropertyValue(() => this.Value, value, ref this._value); }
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
            set
            {
                this.SetPropertyValue(() => Sorting, value, ref this._sorting);
            }
        }

        /// <summary>
        /// Makes the node active and resets its value, in case, the node is visible.
        /// </summary>
        public override void ResetToUserOrDefault()
        {
            base.ResetToUserOrDefault();

            // Internal options never take their user value back on reset. They keep whatever the
            // base reset left.
            if (!this.Internal)
            {
                // An option without a user value keeps the Value left by the base reset.
                if (this.HasUserValue)
                {
                    //if the option has a user value, regardless of type, it has precedence
                    this.Value = this.UserValue;
                }
            }
        }

        /// <summary>
        /// Sets the user value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public void ResetUserValue(Value newValue)
        {
            // The order matters: the UserValue setter always sets HasUserValue, so the flag must
            // be cleared after it. The new value is stored, but it will not be applied by
            // ResetToUserOrDefault until a later assignment through UserValue sets the flag again.
            this.UserValue = newValue;
            this.HasUserValue = false;
        }

    }
}
