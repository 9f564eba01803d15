namespace Cyravex.Collections.ObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Cyravex.Collections.Generic;
    using Cyravex.Collections.Specialized;

    /// <summary>
    /// Dictionary that reports its changes through CollectionChanged and lets preview handlers veto
    /// an add, remove, clear or indexer write: a handler returning false stops the change.
    /// </summary>
    [Serializable]
    public class ObservableDictionary<TKey, TValue> : IInterceptableDictionary<TKey, TValue>, INotifyCollectionChangedSwitchable
    {
        readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();
        bool _collectionChangedEventEnabled = true;

        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [field: NonSerialized]
        public event Func<KeyValuePair<TKey, TValue>, bool> PreviewAdd;

        [field: NonSerialized]
        public event Func<bool> PreviewClear;

        [field: NonSerialized]
        public event Func<TKey, TValue, TValue, bool> PreviewIndexerSetter;

        [field: NonSerialized]
        public event Func<KeyValuePair<TKey, TValue>, bool> PreviewRemove;

        /// <summary>
        /// With false no CollectionChanged is raised; the changes themselves still happen.
        /// </summary>
        public bool CollectionChangedEventEnabled
        {
            get { return _collectionChangedEventEnabled; }
            set { _collectionChangedEventEnabled = value; }
        }

        public int Count
        {
            get { return _dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public ICollection<TKey> Keys
        {
            get { return _dictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return _dictionary.Values; }
        }

        /// <summary>
        /// Reading a key that is not set gives the default value (callers read a property that no one has set yet as
        /// null). Setting an existing key to another value is reported as Replace, a new key as Add.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                _dictionary.TryGetValue(key, out value);
                return value;
            }
            set
            {
                TValue oldValue;
                if (!_dictionary.TryGetValue(key, out oldValue))
                {
                    Add(key, value);
                    return;
                }

                if (EqualityComparer<TValue>.Default.Equals(oldValue, value)) return;

                if (!Allows(PreviewIndexerSetter, h => h(key, oldValue, value))) return;
                _dictionary[key] = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                    new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue)));
            }
        }

        public void Add(TKey key, TValue value)
        {
            Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            if (!Allows(PreviewAdd, h => h(item))) return;
            _dictionary.Add(item.Key, item.Value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        /// <summary>
        /// Adds each pair in turn; a key already present takes the new value, as the graph
        /// factories expect that add a node's settings over those its constructor set.
        /// </summary>
        public void Add(IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (var item in items.ToList())
            {
                if (ContainsKey(item.Key))
                {
                    this[item.Key] = item.Value;
                    continue;
                }

                Add(item);
            }
        }

        /// <summary>
        /// Reported as one Remove of all pairs, so listeners learn what was dropped.
        /// </summary>
        public void Clear()
        {
            if (!Allows(PreviewClear, h => h())) return;
            if (0 == _dictionary.Count) return;
            var removed = _dictionary.ToList();
            _dictionary.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool Remove(TKey key)
        {
            TValue value;
            return _dictionary.TryGetValue(key, out value) && Remove(new KeyValuePair<TKey, TValue>(key, value));
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            if (!Contains(item)) return false;
            if (!Allows(PreviewRemove, h => h(item))) return false;
            _dictionary.Remove(item.Key);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            return true;
        }

        /// <summary>
        /// The value of the key, or the default value when the key is missing.
        /// </summary>
        public TValue GetKeyValue(TKey key)
        {
            return DictionaryExtensions.GetKeyValue(this, key);
        }

        /// <summary>
        /// Adds the key or replaces its value.
        /// </summary>
        public void SetKeyValue(TKey key, TValue value)
        {
            DictionaryExtensions.SetKeyValue(this, key, value);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Every handler is asked; one false vetoes the change.
        /// </summary>
        static bool Allows<THandler>(THandler handlers, Func<THandler, bool> ask) where THandler : class
        {
            var multicast = handlers as Delegate;
            return null == multicast || multicast.GetInvocationList().Cast<THandler>().All(ask);
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (_collectionChangedEventEnabled && null != handler) handler(this, e);
        }
    }
}
