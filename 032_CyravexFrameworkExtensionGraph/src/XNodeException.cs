using System;
using System.Runtime.Serialization;

namespace Cyravex.FrameworkExtension.Graph
{
    /// <summary>
    /// Works together with the protected constructor below.
    /// </summary>
    [Serializable]
    public class XNodeException : Exception
    {
        public XNodeException() { } //default constructor

        public XNodeException(string message) : base(message) { } //constructor w/ message param

        public XNodeException(string message, Exception inner) : base(message, inner) { } //constructor w/ message and inner exception

        /// <summary>
        /// Deserialization calls this; without it the exception cannot be rebuilt after crossing a
        /// boundary.
        /// </summary>
        protected XNodeException(SerializationInfo info, StreamingContext context) //serialization code
            : base(info, context) { } //base class constructor for serialization
    }
}
