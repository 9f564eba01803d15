using System.Collections.Generic;
using Cyravex.Collections;
using Cyravex.Collections.ObjectModel;
using Cyravex.ComponentModel;

namespace Cyravex
{
    /// <summary>
    /// Encapsulates a dictionary so that it can be used e.g. as data context.
    /// </summary>
    /// <remarks>
    /// In this context, special interfaces like <see cref="IDictionary{TKey,TValue}"/>,
    /// <see cref="INotifyCollectionChanged"/> or <see cref="IList{T}"/> would
    /// introduce more problems than they actually solve. Moral of the story: this interface
    /// is intentionally abstract, because it's usage might vary in the future.
    /// </remarks>
    /// <typeparam name="TKey">Dictionary key type.</typeparam>
    /// <typeparam name="TValue">Dictionary value type.</typeparam>
    public interface IKeyValueContainer<TKey, TValue>
        : INotifyObjectChanged,
          ICloneableAndUpdateable
    {
        /// <summary>
        /// Gets the observable dictionary encapsulated.
        /// </summary>
        ObservableDictionary<TKey, TValue> Properties { get; }
    }
}

namespace Cyravex.Collections
{
    /// <summary>
    /// Provides string constants for the <see cref="System.Collections.Generic.Dictionary{TKey,TValue}"/> properties.
    /// </summary>
    public struct DictionaryProperties
    {
        /// <summary>
        /// These strings must match the Dictionary property names exactly. They are plain literals,
        /// so renaming those properties will not update them and they must be kept in step by hand.
        /// </summary>
        public const string Keys = "Keys";
        public const string Values = "Values";
    }
}
