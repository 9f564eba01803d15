/*
 * Declares a custom exception with no members of its own; its constructors pass a message, an
 * inner exception or serialized state straight to Exception, so callers can catch it by type.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.ProductDefinition.Model
{
    [Serializable]
    public class DeliveryXmlSerializerException : Exception
    {
        public DeliveryXmlSerializerException()
        {
        }

        public DeliveryXmlSerializerException(string message)
            : base(message)
        {
        }

        public DeliveryXmlSerializerException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// With [Serializable], formatter-based deserialization calls this constructor to rebuild
        /// the exception from SerializationInfo.
        /// </summary>
        protected DeliveryXmlSerializerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
