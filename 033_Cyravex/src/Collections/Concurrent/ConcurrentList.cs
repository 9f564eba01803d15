using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Collections.Concurrent
{
    /// <summary>
    /// A list that several threads may add to at the same time. Enumeration walks a snapshot.
    /// </summary>
    public class ConcurrentList<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public void Add(T item)
        {
            lock (_items)
            {
                _items.Add(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_items)
            {
                return _items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
