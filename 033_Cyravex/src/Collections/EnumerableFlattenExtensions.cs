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
        /// The items, then their children, then the children's children, level by level.
        /// </summary>
        public static IEnumerable<T> BreadthFlatten<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
        {
            var pending = new Queue<T>(items);
            while (pending.Count > 0)
            {
                var item = pending.Dequeue();
                yield return item;

                foreach (var child in getChildren(item))
                {
                    pending.Enqueue(child);
                }
            }
        }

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
