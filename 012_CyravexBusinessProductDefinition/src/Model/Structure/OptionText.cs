using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    /// <summary>
    ///     A option with a string defaultValue and a string value.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("OptionType={OptionType}, Value={Value}, DefaultValue={DefaultValue}, Text={Text}")]
    public class OptionText : OptionDefaultValue<string>
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionText" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        public OptionText(string name)
            : base(name)
        {
            // Every constructor ends with Init, so OptionType is Text whichever constructor was
            // used.
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionText" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public OptionText(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionText" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="defaultValue">
        ///     The default value of the option. This value will be used for the value, if there is no other
        ///     value.
        /// </param>
        public OptionText(string name, string defaultValue)
            : base(name, defaultValue)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionText" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OptionText(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Runs after the base deserialization constructor, so OptionType ends as Text.
            Init();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        private void Init()
        {
            OptionType = OptionTypes.Text;
        }

        /// <summary>
        ///     Resets the value.
        /// </summary>
        public void ResetValue()
        {
            // This class does not override Value, unlike OptionBool and OptionNumber. A null or
            // empty DefaultValue is therefore stored as is, with no placeholder.
            Value = DefaultValue;
        }

        /// <summary>
        ///     Resets the user value.
        /// </summary>
        public void ResetUserValue()
        {
            // Value is reset first so that the base overload is given the default text.
            ResetValue();
            ResetUserValue(Value);
        }

        /// <summary>
        ///     Resets to the user value or to default value, if there is no user value. If there is no user value defined, the default value will be
        ///     set, otherwise the user value will be set. If it is a internal option, the default value will always be set.
        /// </summary>
        public override void ResetToUserOrDefault()
        {
            // The base reset runs first. The default then replaces it for internal options or when
            // there is no user value.
            base.ResetToUserOrDefault();
            if (Internal || !HasUserValue)
            {
                ResetValue();
            }
        }

        #endregion
    }
}
