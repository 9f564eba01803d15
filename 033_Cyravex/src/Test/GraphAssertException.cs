/*
 * The serializable exception that graph comparisons throw, with the standard constructors,
 * including one that keeps an inner cause.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Test
{
    [Serializable]
    public class GraphAssertException : Exception
    {
        public GraphAssertException() { }
        public GraphAssertException(string message) : base(message) { }
        public GraphAssertException(string message, Exception inner) : base(message, inner) { }
        protected GraphAssertException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
