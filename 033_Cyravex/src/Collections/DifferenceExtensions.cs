namespace Cyravex.Collections
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Compares two sequences as sets.
    /// </summary>
    public static class DifferenceExtensions
    {
        /// <summary>
        /// The items that stand in only one of the two sequences (symmetric difference); empty when
        /// both hold the same items, in whatever order.
        /// </summary>
        public static IEnumerable<T> GetDifference<T>(this IEnumerable<T> items, IEnumerable<T> other)
        {
            var first = items.ToList();
            var second = other.ToList();
            return first.Except(second).Concat(second.Except(first));
        }
    }
}
