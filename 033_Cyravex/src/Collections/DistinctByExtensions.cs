namespace Cyravex.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Drops repeated items of a sequence by a key.
    /// </summary>
    public static class DistinctByExtensions
    {
        /// <summary>
        /// Keeps the first item of each key, in the order of the source.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            var keys = new HashSet<TKey>();
            foreach (var item in items)
            {
                if (keys.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }
}
