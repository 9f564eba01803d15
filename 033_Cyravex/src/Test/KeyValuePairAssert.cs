/*
 * Compares two key/value pairs through the EqualsAcceptsNull extension and throws
 * KeyValuePairAssertException if they differ. The exception type is serializable, with the
 * standard constructors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cyravex.Collections.Generic;

namespace Cyravex.Test
{
    public static class KeyValuePairAssert<TKey, TValue>
    {
        public static void AreEqual(KeyValuePair<TKey, TValue> expected, KeyValuePair<TKey, TValue> actual)
        {
            // The failure message names the keys, but the outcome depends entirely on what
            // EqualsAcceptsNull returns for the whole pair.
            if (!expected.EqualsAcceptsNull(actual)) {
                throw new KeyValuePairAssertException("different keys");
            }
        }
    }

    [Serializable]
    public class KeyValuePairAssertException : Exception
    {
        public KeyValuePairAssertException() { }
        public KeyValuePairAssertException(string message) : base(message) { }
        public KeyValuePairAssertException(string message, Exception inner) : base(message, inner) { }
        protected KeyValuePairAssertException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
