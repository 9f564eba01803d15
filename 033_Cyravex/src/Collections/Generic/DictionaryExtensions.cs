namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Lookups and writes on dictionaries that do not throw for missing keys.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the pairs; an existing key is overwritten with <paramref name="overwrite"/>, else
        /// the add throws.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> pairs, bool overwrite = false)
        {
            if (dictionary == null) throw new ArgumentNullException("dictionary");
            if (pairs == null) throw new ArgumentNullException("pairs");
            foreach (var pair in pairs)
            {
                if (overwrite) dictionary.SetKeyValue(pair.Key, pair.Value);
                else dictionary.Add(pair);
            }
        }

        /// <summary>
        /// Writes the pairs of <paramref name="source"/> that match <paramref name="predicate"/>; an existing key
        /// is overwritten.
        /// </summary>
        public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> source, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            foreach (var pair in new List<KeyValuePair<TKey, TValue>>(source))
            {
                if (predicate(pair)) dictionary.SetKeyValue(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Writes every pair of <paramref name="source"/> into <paramref name="target"/>; keys only in
        /// the target stay.
        /// </summary>
        public static void CopyTo<TKey, TValue>(this IDictionary<TKey, TValue> source, IDictionary<TKey, TValue> target)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            foreach (var pair in new List<KeyValuePair<TKey, TValue>>(source))
            {
                target.SetKeyValue(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The value of the key, or the default value when the key is missing.
        /// </summary>
        public static TValue GetKeyValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }

        /// <summary>
        /// Adds a key and its value given as one pair.
        /// </summary>
        public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, KeyValuePair<TKey, TValue> pair)
        {
            dictionary.Add(pair.Key, pair.Value);
        }

        /// <summary>
        /// Adds the key or replaces its value.
        /// </summary>
        public static void SetKeyValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key)) dictionary[key] = value;
            else dictionary.Add(key, value);
        }

        /// <summary>
        /// Removes the key if present; false when it was missing.
        /// </summary>
        public static bool TryRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.ContainsKey(key) && dictionary.Remove(key);
        }
    }
}
