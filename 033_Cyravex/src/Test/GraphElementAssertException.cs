/*
 * The serializable exception that graph element comparison throws when two elements' properties
 * differ. It has the standard set of constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Test
{
    [Serializable]
    public class GraphElementAssertException : Exception
    {
        public GraphElementAssertException() { }
        public GraphElementAssertException(string message) : base(message) { }
        public GraphElementAssertException(string message, Exception inner) : base(message, inner) { }
        protected GraphElementAssertException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
