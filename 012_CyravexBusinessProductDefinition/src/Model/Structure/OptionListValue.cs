namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// OptionListValue class
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Name={Name}, Value={Value}")]
    public class OptionListValue : OptionValue
    {
        /// <summary>
        /// The value
        /// </summary>
        private string _value;


        /// <summary>
        /// Initializes a new instance of the <see cref="OptionListValue"/> class.
        /// </summary>
        public OptionListValue()
            : base(string.Empty)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionListValue"/> class.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public OptionListValue(string typeName, bool initializeId)
            : base(String.Empty, typeName, initializeId)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionListValue"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public OptionListValue(string name)
            : base(name)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionListValue"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public OptionListValue(string name, string value, bool active, bool visible)
            : base(name, active, visible)
        {
            // This is assigned after the base constructor has set Selected to false and recorded
            // the passed active and visible flags as defaults.
            this.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionListValue"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OptionListValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [Persistent]
        public string Value
        {
            // This string is the list entry's own value and is separate from the Value object held
            // by an Option. It is persisted, while the selection flags in the base class are not.
            get { return this._value; }
            set { this.SetPropertyValue(() => this.Value, value, ref this._value); }
        }
    }
}
