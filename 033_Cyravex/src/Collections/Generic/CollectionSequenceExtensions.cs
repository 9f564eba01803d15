namespace Cyravex.Collections.Generic
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Adds, removes and pushes a sequence of items at once.
    /// </summary>
    public static class CollectionSequenceExtensions
    {
        /// <summary>
        /// Adds the items in order.
        /// </summary>
        public static void Add<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Removes each of the items once; items not in the collection are skipped.
        /// </summary>
        public static void Remove<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Pushes the items in order, so the last item comes off first.
        /// </summary>
        public static void Push<T>(this Stack<T> stack, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                stack.Push(item);
            }
        }
    }
}
