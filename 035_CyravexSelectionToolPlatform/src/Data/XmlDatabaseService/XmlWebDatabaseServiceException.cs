/*
 * Exception type for XML web database service errors. It derives directly from Exception, not from
 * XmlDatabaseServiceException, so a catch for one type does not catch the other.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService
{
    [Serializable]
    public class XmlWebDatabaseServiceException : Exception
    {
        public XmlWebDatabaseServiceException()
        {
        }

        public XmlWebDatabaseServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so the original failure stays available.
        /// </summary>
        public XmlWebDatabaseServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected XmlWebDatabaseServiceException(SerializationInfo info,
                                                 StreamingContext context)
            : base(info, context)
        {
        }
    }
}
