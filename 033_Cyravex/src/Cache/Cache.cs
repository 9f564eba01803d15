namespace Cyravex.Cache
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Dictionary backed cache. CacheKeys keeps the order in which keys were added, so the last key
    /// is the most recently added one, and it is a copy, so callers may remove while they iterate.
    /// </summary>
    public class Cache<TKey, TValue> : ICache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();
        private readonly List<TKey> _keys = new List<TKey>();

        public IEnumerable<TKey> CacheKeys
        {
            get { return _keys.ToArray(); }
        }

        /// <summary>
        /// Throws ArgumentException for a key that is already cached; callers remove it first.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            _values.Add(key, value);
            _keys.Add(key);
        }

        public void Clear()
        {
            _values.Clear();
            _keys.Clear();
        }

        public bool ContainsKey(TKey key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// A key that is not cached gives default(TValue).
        /// </summary>
        public TValue GetKeyValue(TKey key)
        {
            TValue value;
            return _values.TryGetValue(key, out value) ? value : default(TValue);
        }

        public TValue GetOrAdd(TKey key, TValue value)
        {
            return GetOrAdd(key, () => value);
        }

        /// <summary>
        /// The factory runs only when the key is not cached yet.
        /// </summary>
        public TValue GetOrAdd(TKey key, Func<TValue> valueFactory)
        {
            TValue value;
            if (_values.TryGetValue(key, out value))
                return value;

            value = valueFactory();
            Add(key, value);
            return value;
        }

        public void RemoveValue(TKey key)
        {
            if (_values.Remove(key))
                _keys.Remove(key);
        }
    }
}
