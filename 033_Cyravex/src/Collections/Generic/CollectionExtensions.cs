namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Small helpers on collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Enqueues every item in order.
        /// </summary>
        public static void Enqueue<T>(this Queue<T> queue, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                queue.Enqueue(item);
            }
        }

        /// <summary>
        /// A new queue holding the items in order, a snapshot of the sequence.
        /// </summary>
        public static Queue<T> ToQueue<T>(this IEnumerable<T> items)
        {
            return new Queue<T>(items);
        }
    }
}
