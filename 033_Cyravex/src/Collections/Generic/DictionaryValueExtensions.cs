namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Reads values as numbers or booleans, whether stored as such or as text (as after reading a file).
    /// </summary>
    public static class DictionaryValueExtensions
    {
        /// <summary>
        /// The value as a boolean, or null when the key is missing or holds null.
        /// </summary>
        public static bool? GetKeyValueAsBoolean<TKey>(this IDictionary<TKey, object> dictionary, TKey key)
        {
            var value = dictionary.GetKeyValue(key);
            return value == null ? (bool?)null : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as a boolean; false when the key is missing or holds null.
        /// </summary>
        public static bool GetKeyValueAsBool<TKey>(this IDictionary<TKey, object> dictionary, TKey key)
        {
            return dictionary.GetKeyValueAsBoolean(key) ?? false;
        }

        /// <summary>
        /// The value as a double, or null when the key is missing or holds null.
        /// </summary>
        public static double? GetKeyValueAsDouble<TKey>(this IDictionary<TKey, object> dictionary, TKey key)
        {
            var value = dictionary.GetKeyValue(key);
            return value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as an int, or null when the key is missing or holds null.
        /// </summary>
        public static int? GetKeyValueAsInt32<TKey>(this IDictionary<TKey, object> dictionary, TKey key)
        {
            var value = dictionary.GetKeyValue(key);
            return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
