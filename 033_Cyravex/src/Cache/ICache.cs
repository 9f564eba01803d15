/*
 * Contract for a keyed cache with add, lookup, removal, clearing and get-or-add, the last taking
 * either a value or a factory delegate.
 */
namespace Cyravex.Cache
{
    using System;
    using System.Collections.Generic;

    public interface ICache<TKey, TValue>
    {
        IEnumerable<TKey> CacheKeys { get; }

        void Add(TKey key, TValue value);

        void Clear();

        bool ContainsKey(TKey key);

        TValue GetKeyValue(TKey key);

        TValue GetOrAdd(TKey key, TValue value);

        TValue GetOrAdd(TKey key, Func<TValue> valueFactory);

        void RemoveValue(TKey key);
    }
}
