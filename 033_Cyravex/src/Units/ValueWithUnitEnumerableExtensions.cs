using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Units
{
    public static class ValueWithUnitEnumerableExtensions
    {
        /// <summary>
        /// Adds the values from left to right with the + operator of ValueWithUnit, so all must
        /// have units of one kind. An empty sequence throws; callers give a start value through
        /// DefaultIfEmpty.
        /// </summary>
        public static ValueWithUnit Sum(this IEnumerable<ValueWithUnit> values)
        {
            return values.Aggregate((sum, value) => sum + value);
        }
    }
}
