namespace Cyravex.Collections.Generic
{
    using System.Collections.Generic;

    /// <summary>
    /// Lays one dictionary over another.
    /// </summary>
    public static class DictionaryOverlayExtensions
    {
        /// <summary>
        /// A new dictionary with the entries of <paramref name="dictionary"/>, where the entries of
        /// <paramref name="overlay"/> are added or replace those with the same key.
        /// </summary>
        public static IDictionary<TKey, TValue> Aggregate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> overlay)
        {
            var result = new Dictionary<TKey, TValue>(dictionary);
            foreach (var pair in overlay)
            {
                result[pair.Key] = pair.Value;
            }

            return result;
        }
    }
}
