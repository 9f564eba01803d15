/*
 * Declares a serializable exception type that can carry an optional message and an inner cause,
 * using the usual set of .NET exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.File
{
    [Serializable]
    public class ImportFileXmlDeserializerException : Exception
    {
        public ImportFileXmlDeserializerException()
        {
        }

        public ImportFileXmlDeserializerException(string message)
                                                : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so the underlying error stays available
        /// behind the message.
        /// </summary>
        public ImportFileXmlDeserializerException(string message,
                                                  Exception inner)
                                                : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime serializer calls this when it rebuilds the exception from SerializationInfo.
        /// </summary>
        protected ImportFileXmlDeserializerException(SerializationInfo info,
                                                     StreamingContext context)
                                                   : base(info, context)
        {
        }
    }
}
