/*
 * Dictionary contract with pair-level preview events, plus one for indexer assignment that is
 * given a key and two values.
 */
namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;

    public interface IInterceptableDictionary<TKey, TValue> : IInterceptableCollection<KeyValuePair<TKey, TValue>>,
        IDictionary<TKey, TValue>
    {
        event Func<TKey, TValue, TValue, bool> PreviewIndexerSetter;
    }
}
