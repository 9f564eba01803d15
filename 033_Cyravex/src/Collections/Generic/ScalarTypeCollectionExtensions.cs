namespace Cyravex.Collections.Generic
{
    using System.Collections.Generic;

    /// <summary>
    /// Copies sequences into the scalar collections a graph element property can hold.
    /// </summary>
    public static class ScalarTypeCollectionExtensions
    {
        public static ScalarTypeDictionary<TKey, TValue> ToScalarTypeDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            return new ScalarTypeDictionary<TKey, TValue>(pairs);
        }

        public static ScalarTypeList<T> ToScalarTypeList<T>(this IEnumerable<T> items)
        {
            return new ScalarTypeList<T>(items);
        }
    }
}
