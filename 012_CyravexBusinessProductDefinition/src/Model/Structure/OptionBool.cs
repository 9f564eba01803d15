using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Attributes;

namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    /// <summary>
    ///     A option with a bool defaultValue and a bool value.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("OptionType={OptionType}, Value={Value}, DefaultValue={DefaultValue}, Text={Text}")]
    public class OptionBool : OptionDefaultValue<bool?>
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionBool" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        public OptionBool(string name)
            : base(name)
        {
            // Every constructor ends with Init, so OptionType is Boolean whichever constructor
            // created the instance.
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionBool" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public OptionBool(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionBool" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="defaultValue">
        ///     The default value of the option. This value will be used for the value, if there is no other
        ///     value.
        /// </param>
        public OptionBool(string name, bool? defaultValue)
            : base(name, defaultValue)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionBool" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OptionBool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Init runs after the base deserialization constructor has finished, so any OptionType
            // set there is replaced by Boolean.
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the user value.
        /// </summary>
        /// <value>The user value.</value>
        [Persistent(false)]
        public override Value UserValue
        {
            get
            {
                // Null, an empty string, or a Value holding only a list (its string form is null)
                // is replaced by NullString. Reading this property therefore writes to the base
                // value and clears HasUserValue.
                if (string.IsNullOrEmpty(base.UserValue))
                {
                    base.UserValue = NullString;
                    HasUserValue = false;
                }
                return base.UserValue;
            }
            set { base.UserValue = value; }
        }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [Persistent(false)]
        [Variable]
        public override Value Value
        {
            get
            {
                // Same substitution as UserValue, but HasUserValue is left unchanged.
                if (string.IsNullOrEmpty(base.Value))
                {
                    base.Value = NullString;
                }
                return base.Value;
            }
            set { base.Value = value; }
        }

        #endregion

        /// <summary>
        /// Text stored when the option has no value. ResetValue with a null DefaultValue ends up
        /// here.
        /// </summary>
        public const string NullString = "Null";

        #region Methods

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        private void Init()
        {
            OptionType = OptionTypes.Boolean;
        }

        /// <summary>
        ///     Resets the value.
        /// </summary>
        public void ResetValue()
        {
            // Nullable ToString gives "True", "False", or an empty string for null. The Value
            // getter then turns the empty string into NullString.
            Value = DefaultValue.ToString();
        }

        /// <summary>
        ///     Resets the user value.
        /// </summary>
        public void ResetUserValue()
        {
            // Order matters: Value must first hold the default text so that the base overload is
            // given it.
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
            // no user value exists.
            base.ResetToUserOrDefault();
            if (Internal || !HasUserValue)
            {
                ResetValue();
            }
        }

        #endregion
    }
}
