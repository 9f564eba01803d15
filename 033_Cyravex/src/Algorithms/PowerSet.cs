/*
 * Builds every subset of items by counting i from 0 to 2^n − 1 and taking element j whenever bit j
 * of i is set; for [a, b], i = 2 gives [b]. Empty input gives one empty subset.
 */
namespace Cyravex.Algorithms
{
    using System.Collections.Generic;
    using System.Linq;

    public class PowerSet
    {
        public static IEnumerable<IEnumerable<T>> Create<T> (IEnumerable<T> items)
        {
            var list = items.ToList();
            var result = new List<List<T>>();

            var count = 1 << list.Count;

            for (var i = 0; i < count; i++)
            {
                var set = new List<T>();

                for (var j = 0; j < list.Count; j++)
                {
                    if (0 != (i & 1 << j))
                    {
                        set.Add(list[j]);
                    }
                }
                result.Add(set);
            }
            return result;
        }
    }
}
