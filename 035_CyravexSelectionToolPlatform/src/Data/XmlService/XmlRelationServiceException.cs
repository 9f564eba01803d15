/*
 * Declares a serializable exception type that carries an optional message and inner cause, so
 * callers can catch these failures separately from other exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    [Serializable]
    public class XmlRelationServiceException : Exception
    {
        public XmlRelationServiceException()
        {
        }

        public XmlRelationServiceException(string message) : base(message)
        {
        }

        public XmlRelationServiceException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data; the Serializable attribute and this
        /// constructor together let a formatter rebuild it.
        /// </summary>
        protected XmlRelationServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
