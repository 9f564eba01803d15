/*
 * An Exception subclass with no state of its own; each constructor hands its arguments unchanged
 * to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Exceptions
{
    public class ServerFileException : Exception
    {
        public ServerFileException()
        {
        }

        public ServerFileException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception reachable through InnerException when a lower-level failure
        /// is wrapped.
        /// </summary>
        public ServerFileException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ServerFileException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
