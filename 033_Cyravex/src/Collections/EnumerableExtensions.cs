namespace Cyravex.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Builds and cuts sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on every item in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Takes items up to and including the first one that matches; all items if none matches.
        /// </summary>
        public static IEnumerable<T> Until<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            foreach (var item in items)
            {
                yield return item;
                if (predicate(item)) yield break;
            }
        }

        /// <summary>
        /// A sequence holding only <paramref name="item"/>.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
