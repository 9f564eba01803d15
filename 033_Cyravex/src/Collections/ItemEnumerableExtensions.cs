using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Collections
{
    public static class ItemEnumerableExtensions
    {
        /// <summary>
        /// The items followed by one more item.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> items, T item)
        {
            return items.Concat(Enumerable.Repeat(item, 1));
        }
    }
}
