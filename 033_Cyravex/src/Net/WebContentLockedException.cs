/*
 * Exception signalling locked web content, adding no state beyond message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Net
{
    [Serializable]
    public class WebContentLockedException : Exception
    {
        public WebContentLockedException(string message) :
            base(message)
        {
        }

        public WebContentLockedException(string message, Exception inner) :
            base(message, inner)
        {
        }

        /// <summary>
        /// Constructor used when a serialized instance is rebuilt.
        /// </summary>
        protected WebContentLockedException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
