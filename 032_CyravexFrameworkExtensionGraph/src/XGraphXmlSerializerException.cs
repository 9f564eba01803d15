/*
 * Declares a serializable exception type that carries a message and, optionally, an inner
 * exception, following the standard exception constructor pattern.
 */
using System;

namespace Cyravex.FrameworkExtension.Graph
{
    [Serializable]
    public class XGraphXmlSerializerException : Exception
    {
        public XGraphXmlSerializerException()
        {
        }

        public XGraphXmlSerializerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying error as InnerException so callers can inspect the original cause.
        /// </summary>
        public XGraphXmlSerializerException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Runtime serialization uses this constructor to rebuild the exception.
        /// </summary>
        protected XGraphXmlSerializerException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
