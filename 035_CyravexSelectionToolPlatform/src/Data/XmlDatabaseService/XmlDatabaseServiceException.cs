/*
 * Exception type for XML database service errors, adding no fields or behavior beyond Exception's
 * standard constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService
{
    [Serializable]
    public class XmlDatabaseServiceException : Exception
    {
        public XmlDatabaseServiceException()
        {
        }

        public XmlDatabaseServiceException(string message)
            : base(message)
        {
        }

        public XmlDatabaseServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Called by the runtime during deserialization; together with the Serializable attribute,
        /// it lets the exception be rebuilt from SerializationInfo.
        /// </summary>
        protected XmlDatabaseServiceException(SerializationInfo info,
                                              StreamingContext context)
            : base(info, context)
        {
        }
    }
}
