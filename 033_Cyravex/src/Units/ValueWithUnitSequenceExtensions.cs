using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Units
{
    /// <summary>
    /// Sums, maxima and conversions over sequences of values with unit. A C# null reference in the
    /// sequence (as DefaultIfEmpty() gives for an empty one) stands for the given default value.
    /// </summary>
    public static class ValueWithUnitSequenceExtensions
    {
        /// <summary>
        /// Adds the values with the + operator; null references and an empty sequence count as
        /// defaultValue, so an empty sequence gives defaultValue.
        /// </summary>
        public static ValueWithUnit Sum(this IEnumerable<ValueWithUnit> values, ValueWithUnit defaultValue)
        {
            return values.Select(value => (object)value == null ? defaultValue : value)
                .DefaultIfEmpty(defaultValue)
                .Aggregate((sum, value) => sum + value);
        }

        /// <summary>
        /// The greatest value that is not null; null references count as defaultValue, and a
        /// sequence without any value gives defaultValue.
        /// </summary>
        public static ValueWithUnit Max(this IEnumerable<ValueWithUnit> values, ValueWithUnit defaultValue)
        {
            return values.Select(value => (object)value == null ? defaultValue : value)
                .DefaultIfEmpty(defaultValue)
                .Aggregate((max, value) => max.IsNull || (!value.IsNull && value > max) ? value : max);
        }

        /// <summary>
        /// The greatest value that is not null; a null reference when the sequence holds no value.
        /// </summary>
        public static ValueWithUnit Max(this IEnumerable<ValueWithUnit> values)
        {
            return values.Where(value => (object)value != null)
                .DefaultIfEmpty()
                .Aggregate((max, value) => max.IsNull || (!value.IsNull && value > max) ? value : max);
        }

        /// <summary>
        /// Reads each text as a value of the unit; null or empty text gives the null value of the unit.
        /// </summary>
        public static IEnumerable<ValueWithUnit> ToValueWithUnits(this IEnumerable<string> values, Unit unit)
        {
            return values.Select(value => ValueWithUnit.Create(value, unit));
        }
    }
}
