namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Dictionary of scalar keys and values; an add that a CheckScalarType handler refuses throws.
    /// </summary>
    [Serializable]
    public class ScalarTypeDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IScalarTypeDictionary<TKey, TValue>
    {
        public ScalarTypeDictionary()
        {
        }

        /// <summary>
        /// A copy of the given pairs.
        /// </summary>
        public ScalarTypeDictionary(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            foreach (var pair in pairs)
            {
                Add(pair.Key, pair.Value);
            }
        }

        protected ScalarTypeDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [field: NonSerialized]
        public event Func<KeyValuePair<TKey, TValue>, bool> CheckScalarType;

        public new void Add(TKey key, TValue value)
        {
            var check = CheckScalarType;
            if (check != null && !check(new KeyValuePair<TKey, TValue>(key, value)))
                throw new ArgumentOutOfRangeException("value");
            base.Add(key, value);
        }
    }
}
