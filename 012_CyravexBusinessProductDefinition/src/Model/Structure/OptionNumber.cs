using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Attributes;

namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    /// <summary>
    ///     An Option with a number value.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("OptionType={OptionType}, Value={Value}, DefaultValue={DefaultValue}, Text={Text}")]
    public class OptionNumber : OptionDefaultValue<double>
    {
        #region Fields

        private double _defaultMaxValue;
        private double _defaultMinValue;
        private double _defaultStepSize;
        /// <summary>
        /// Live limits start at 0..1 with step 1, while the Default limits start at 0.
        /// ResetBoundaries copies the Default values, so an option whose defaults were never set
        /// collapses to 0..0 with step 0.
        /// </summary>
        private double _maxValue = 1;
        private double _minValue;
        private double _stepSize = 1;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionNumber" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        public OptionNumber(string name)
            : base(name)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionNumber" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public OptionNumber(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionNumber" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="defaultValue">
        ///     The default value of the option. This value will be used for the value, if there is no other
        ///     value.
        /// </param>
        public OptionNumber(string name, double defaultValue)
            : base(name, defaultValue)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionNumber" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OptionNumber(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Init runs after the base deserialization constructor, so OptionType ends as Number.
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the default max value.
        /// </summary>
        [Persistent]
        public double DefaultMaxValue
        {
            get { return _defaultMaxValue; }
            set { SetPropertyValue(() => DefaultMaxValue, value, ref _defaultMaxValue); }
        }

        /// <summary>
        ///     Gets or sets the default min value.
        /// </summary>
        [Persistent]
        public double DefaultMinValue
        {
            get { return _defaultMinValue; }
            set { SetPropertyValue(() => DefaultMinValue, value, ref _defaultMinValue); }
        }

        /// <summary>
        ///     Gets or sets the default step value.
        /// </summary>
        [Persistent]
        public double DefaultStepSize
        {
            get { return _defaultStepSize; }
            set { SetPropertyValue(() => DefaultStepSize, value, ref _defaultStepSize); }
        }

        /// <summary>
        ///     Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        [Persistent(false)]
        [Variable]
        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                // Changing a limit re-clamps the current value at once, so the order in which
                // limits are set can change the result.
                SetPropertyValue(() => MaxValue, value, ref _maxValue);
                RefreshValue();
            }
        }

        /// <summary>
        ///     Gets or sets the min value.
        /// </summary>
        /// <value>The min value.</value>
        [Persistent(false)]
        [Variable]
        public double MinValue
        {
            get { return _minValue; }
            set
            {
                SetPropertyValue(() => MinValue, value, ref _minValue);
                RefreshValue();
            }
        }

        /// <summary>
        ///     Gets or sets the step value.
        /// </summary>
        /// <value>The step value.</value>
        [Persistent]
        [Variable]
        public double StepSize
        {
            get { return _stepSize; }
            set { SetPropertyValue(() => StepSize, value, ref _stepSize); }
        }

        /// <summary>
        ///     Gets or sets the user value.
        /// </summary>
        /// <value>The user value.</value>
        [Persistent(false)]
        public override Value UserValue
        {
            get
            {
                // Null or empty becomes "0" and HasUserValue is cleared, so reading this property
                // can change state.
                if (ReferenceEquals(base.UserValue, null) || base.UserValue == "")
                {
                    base.UserValue = "0";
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
                // Null or empty becomes "0". HasUserValue is not touched here.
                if (string.IsNullOrEmpty(base.Value))
                {
                    base.Value = "0";
                }
                return base.Value;
            }
            set { base.Value = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        private void Init()
        {
            OptionType = OptionTypes.Number;
        }

        /// <summary>
        ///     Refreshes the user-value.
        /// </summary>
        public void RefreshValue()
        {
            // Only a value outside MinValue..MaxValue is changed. An in-range value is kept as it
            // is and is not snapped to StepSize.
            if (ValueIsOk())
            {
                return;
            }

            // Parsed with the invariant culture, so "2.5" reads as 2.5 whatever the current
            // culture. Non-numeric text throws FormatException.
            var value = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
            // With limits 0..10, "12.5" becomes "10" and "-3" becomes "0".
            if (value <= MinValue)
            {
                Value = MinValue.ToString(CultureInfo.InvariantCulture);
                return;
            }
            if (value >= MaxValue)
            {
                Value = MaxValue.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        ///     Determines whether [is user value ok].
        /// </summary>
        /// <returns><c>true</c> if [is user value ok]; otherwise, <c>false</c>.</returns>
        public bool ValueIsOk()
        {
            // A value of "NaN" fails this check, and RefreshValue then leaves it unchanged because
            // both of its comparisons are false.
            var value = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
            return value >= MinValue && value <= MaxValue;
        }

        /// <summary>
        ///     Resets the value.
        /// </summary>
        public void ResetValue()
        {
            // The default is written first and then clamped by the restored limits: a default of
            // 15 with default limits 0..10 ends as "10".
            Value = DefaultValue.ToString(CultureInfo.InvariantCulture);
            ResetBoundaries();
        }

        /// <summary>
        ///     Resets the user value.
        /// </summary>
        public void ResetUserValue()
        {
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
            // Runs even when a user value is kept, so a kept user value outside the default limits
            // is clamped to them.
            ResetBoundaries();
        }

        /// <summary>
        /// Copies the Default limits into the live ones. Each limit setter calls RefreshValue, so
        /// Value is checked twice. StepSize has no effect on Value.
        /// </summary>
        private void ResetBoundaries()
        {
            MaxValue = DefaultMaxValue;
            MinValue = DefaultMinValue;
            StepSize = DefaultStepSize;
        }

        #endregion
    }
}
