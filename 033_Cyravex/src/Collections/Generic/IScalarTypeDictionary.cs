namespace Cyravex.Collections.Generic
{
    using System.Collections.Generic;

    /// <summary>
    /// A dictionary of scalar keys and values, so it can be stored as a graph element property.
    /// </summary>
    public interface IScalarTypeDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IScalarTypeCollection<KeyValuePair<TKey, TValue>>
    {
    }
}
