namespace Cyravex.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Flattens trees given as sequences of items with child sequences.
    /// </summary>
    public static class EnumerableFlattenExtensions
    {
        /// <summary>
        /// Each item followed by all its descendants, depth first.
        /// </summary>
        public static IEnumerable<T> DepthFlatten<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
        {
            foreach (var item in items)
            {
                yield return item;

                foreach (var descendant in getChildren(item).DepthFlatten(getChildren))
                {
                    yield return descendant;
                }
            }
        }
    }
}
