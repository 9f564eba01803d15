/*
 * A second custom exception, built like the first: it adds no state, and each constructor only
 * forwards its arguments to Exception, so the type alone tells handlers where a failure came from.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.ProductDefinition.Model
{
    [Serializable]
    public class ProductDefinitionGraphException : Exception
    {
        public ProductDefinitionGraphException()
        {
        }

        public ProductDefinitionGraphException(string message)
            : base(message)
        {
        }

        public ProductDefinitionGraphException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets formatter-based serialization restore the message and inner exception that the base
        /// class stored.
        /// </summary>
        protected ProductDefinitionGraphException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
