namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// OptionDefaultValue class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    [DebuggerDisplay("OptionType={OptionType}, Value={Value}, Text={Text}")]
    public abstract class OptionDefaultValue<T> : Option
    {
        /// <summary>
        /// The default value.
        /// </summary>
        private T _defaultValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionDefaultValue{T}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected OptionDefaultValue(string name)
            : base(name)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionDefaultValue{T}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        protected OptionDefaultValue(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionDefaultValue{T}" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="defaultValue">The default value.</param>
        protected OptionDefaultValue(string name, T defaultValue)
            : base(name)
        {
            // This goes through the DefaultValue setter, so the string form of the default also
            // becomes the current Value.
            this.DefaultValue = defaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionDefaultValue{T}" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        protected OptionDefaultValue(string name, bool active, bool visible)
            : base(name, active, visible)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object" /> class.
        /// </summary>
        protected OptionDefaultValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        [Persistent]
        public T DefaultValue
        {
            get { return this._defaultValue; }
            set
            {
                // The field is written directly rather than through SetPropertyValue, unlike the
                // other properties.
                this._defaultValue = value;

                // The default is turned into a string with the TypeConverter registered for T, so
                // T needs a converter that can produce a string. For example, an int default of 5
                // yields "5".
                var stringValue = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);

                // Every assignment of DefaultValue overwrites Value, including a value set
                // earlier. It does not touch UserValue or HasUserValue.
                this.Value = stringValue.InternOrNull();
            }
        }
    }
}
