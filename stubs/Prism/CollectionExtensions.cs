// Stand-in for Prism 5's Microsoft.Practices.Prism.CollectionExtensions (not served by any registry): adds a
// sequence of items to a collection, one by one, so an observable collection reports each of them.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
