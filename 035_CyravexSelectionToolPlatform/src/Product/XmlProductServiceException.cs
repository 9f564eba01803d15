/*
 * Exception subclass offering the usual constructors: no arguments, a message, a message wrapping
 * an inner exception, and one that restores from serialized data.
 */
using System;

namespace Cyravex.SelectionTool.Platform.Product
{
    [Serializable]
    public class XmlProductServiceException : Exception
    {
        public XmlProductServiceException()
        {
        }

        public XmlProductServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so a lower-level failure can be wrapped
        /// without losing it.
        /// </summary>
        public XmlProductServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used when deserializing; with the Serializable attribute, it lets the base Exception
        /// restore its stored fields.
        /// </summary>
        protected XmlProductServiceException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
