/*
 * Defines a numeric selection option whose limits, step size, current value and comparison
 * condition are stored as strings in the inherited Properties bag under the keys listed in
 * PropertyNames. CheckValue converts the stored Value to the caller's numeric type and compares it
 * with a candidate using the chosen condition, so ValueCondition and Value must be set before
 * checking. The ValueCondition setter admits only the names from ValueConditions.GetAllConstants,
 * and SpinnerOptionException is thrown when a check meets a condition it has no case for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Cyravex.Collections.Generic;
using Cyravex.Reflection;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    public class SpinnerOption : SelectionOption
    {
        public struct PropertyNames
        {
            public const string StepSize = "StepSize";
            public const string Max = "Max";
            public const string Min = "Min";
            public const string Value = "Value";

            public const string ValueCondition = "ValueCondition";

            public const string DecimalPlace = "DecimalPlace";
        }

        public struct PropertyValues
        {
            public struct ValueConditions
            {
                public const string Bigger = "Bigger";
                public const string BiggerOrEqual = "BiggerOrEqual";
                public const string Smaller = "Smaller";
                public const string SmallerOrEqualOrNull = "SmallerOrEqualOrNull";
                public const string SmallerOrEqual = "SmallerOrEqual";

                public const string Equal = "Equal";
               
                /// <summary>
                /// Lists the six accepted condition names; the ValueCondition setter uses this
                /// list, so a condition missing here cannot be stored.
                /// </summary>
                public static IEnumerable<string> GetAllConstants()
                {
                    yield return Bigger;
                    yield return BiggerOrEqual;
                    yield return Smaller;
                    yield return SmallerOrEqual;
                    yield return SmallerOrEqualOrNull;
                    yield return Equal;
                }
            }
        }

        public SpinnerOption(string selectionTypeId)
            : base(selectionTypeId)
        {
            Type = nameof(SpinnerOption);
        }

        /// <summary>
        /// Values are assigned through the property setters, so an unknown valueCondition throws
        /// PropertySetterException from the constructor; stepSize defaults to "1" and decimalPlace
        /// to 0.
        /// </summary>
        public SpinnerOption(string selectionTypeId, string tableColumn, string tableValue, string min, string max,  string valueCondition, string stepSize = "1", int decimalPlace = 0)
            : base(selectionTypeId, tableColumn, tableValue)
        {
            Type = nameof(SpinnerOption);
            Min = min;
            Max = max;
            ValueCondition = valueCondition;
            StepSize = stepSize;
            DecimalPlace = decimalPlace;
        }

        protected SpinnerOption(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Type = nameof(SpinnerOption);
        }

        public bool CheckValue<T>(T value)
        {
            // The candidate must pass ReflectionHelper.IsNumeric before the stored Value is
            // converted with NumericStringHelper.ToType to the same type T for comparison.
            if (!ReflectionHelper.IsNumeric(value))
            {
                throw new ArgumentException("value is not a number");
            }
            var item = NumericStringHelper.ToType<T>(Value);
            switch (ValueCondition)
            {
                case "Bigger" :
                    return NumericHelper.GreaterThan(item, value);
                case "BiggerOrEqual" :
                    return NumericHelper.GreaterThanOrEqual(item, value);
                case "Smaller" :
                    return NumericHelper.LessThan(item, value);
                case "SmallerOrEqual" :
                    return NumericHelper.LessThanOrEqual(item, value);
                case "Equal" :
                    // Equal is built from both inclusive comparisons, so it holds only when
                    // neither operand exceeds the other: with T as double, stored 5 and candidate
                    // 5 pass, while candidate 5.5 does not.
                    return NumericHelper.GreaterThanOrEqual(item, value) && NumericHelper.LessThanOrEqual(item, value);
                case "SmallerOrEqualOrNull" :
                    throw new NotImplementedException("SmallerOrEqualOrNull is not implemented");
                // Any condition without a case above lands here and throws.
                default :
                    throw new SpinnerOptionException("illegal ValueCondition");
            }
        }
        public bool CheckValue<T>(string value)
        {
            if (!NumericStringHelper.IsNumeric(value))
            {
                throw new ArgumentException("value is not a number");
            }
            // The string is checked with NumericStringHelper.IsNumeric, converted to T and then
            // handed to the generic overload, so both overloads apply the same comparison.
            var item = NumericStringHelper.ToType<T>(value);
            return CheckValue<T>(item);
        }


        /// <summary>
        /// Unlike the other settings, DecimalPlace is an auto-property rather than an entry in the
        /// Properties bag, and only the full constructor sets it.
        /// </summary>
        public int DecimalPlace { get; private set; }

        public string Max
        {
            get { return Properties.GetKeyValue(PropertyNames.Max) as string; }
            set { Properties.SetKeyValue(PropertyNames.Max, value); }
        }

        public string Min
        {
            get { return Properties.GetKeyValue(PropertyNames.Min) as string; }
            set { Properties.SetKeyValue(PropertyNames.Min, value); }
        }

        public string StepSize
        {
            get { return Properties.GetKeyValue(PropertyNames.StepSize) as string; }
            set { Properties.SetKeyValue(PropertyNames.StepSize, value); }
        }

        public string Value
        {
            get { return Properties.GetKeyValue(PropertyNames.Value) as string; }
            set
            {
                Properties.SetKeyValue(PropertyNames.Value, value);
            }
        }

        public string ValueCondition
        {
            get { return Properties.GetKeyValue(PropertyNames.ValueCondition) as string; }
            set
            {

                // Any string outside the six constants, null included, is refused before the bag
                // is touched, so a failed set keeps the previous condition.
                if (!PropertyValues.ValueConditions.GetAllConstants().Any(c => c == value))
                {
                    throw new PropertySetterException(() => ValueCondition, value);
                }
                Properties.SetKeyValue(PropertyNames.ValueCondition, value);
            }
        }
    }

    [Serializable]
    public class SpinnerOptionException : Exception
    {
        public SpinnerOptionException()
        {}

        public SpinnerOptionException(string message) : base(message)
        {}

        public SpinnerOptionException(string message, Exception inner) : base(message, inner)
        {}

        protected SpinnerOptionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {}
    }
}
