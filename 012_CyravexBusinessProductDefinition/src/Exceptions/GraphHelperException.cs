/*
 * Declares an exception type that adds no state of its own, so each constructor only forwards its
 * message, inner exception or serialized data to Exception.
 */
namespace Cyravex.Business.ProductDefinition.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable]
    public class GraphHelperException : Exception
    {
        public GraphHelperException()
        {
        }

        public GraphHelperException(string message)
            : base(message)
        {
        }


        public GraphHelperException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Formatter-based deserialization calls this constructor to rebuild the exception from its
        /// stored data.
        /// </summary>
        protected GraphHelperException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
