/*
 * An exception type with no data or behavior of its own; every constructor forwards to the
 * matching Exception constructor, so callers can catch it by type.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.File
{
    [Serializable]
    public class ExportFileXmlSerializerException : Exception
    {
        public ExportFileXmlSerializerException()
        {
        }

        public ExportFileXmlSerializerException(string message) : base(message)
        {
        }

        public ExportFileXmlSerializerException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute needs.
        /// </summary>
        protected ExportFileXmlSerializerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
