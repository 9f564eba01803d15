/*
 * Declares a second serializable exception type with the same shape. All of its behaviour comes
 * from Exception through the standard message and inner-exception constructors.
 */
using System;
using System.Runtime.Serialization;


namespace Cyravex.SelectionTool.Platform.Services
{
#pragma warning disable S3871 // Exception types should be "public"
    [Serializable]
    public class XmlGroupServiceException : Exception
#pragma warning restore S3871 // Exception types should be "public"
    {
        public XmlGroupServiceException()
        {
        }


        public XmlGroupServiceException(string message)
          : base(message)
        {
        }


        /// <summary>
        /// Keeps the original exception as InnerException, so its type and stack trace survive when
        /// the error is wrapped.
        /// </summary>
        public XmlGroupServiceException(string message, Exception inner)
          : base(message, inner)
        {
        }


        protected XmlGroupServiceException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
    }
}
