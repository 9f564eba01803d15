/*
 * A public exception for cloud notification service failures; it has no parameterless constructor,
 * so callers must give a message.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.CloudNotification
{
    [Serializable]
    public class CloudNotificationServiceException : Exception
    {
        public CloudNotificationServiceException(string message) : base(message)
        {
		}

        public CloudNotificationServiceException(string message, Exception inner) : base(message, inner)
        {
		}

        /// <summary>
        /// Deserialization constructor used with the Serializable attribute; the base class
        /// restores the message and inner exception.
        /// </summary>
        protected CloudNotificationServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
		}
    }
}
