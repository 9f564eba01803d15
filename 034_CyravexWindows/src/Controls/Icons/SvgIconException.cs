/*
 * Declares a serializable exception that carries a message and, optionally, the inner exception
 * that caused it.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Windows.Controls.Icons
{
    [Serializable]
    public class SvgIconException : Exception
    {
        public SvgIconException(string message) : base(message)
        {
        }

        public SvgIconException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization formatters call this constructor to rebuild the exception from the stored
        /// data when it is deserialized.
        /// </summary>
        protected SvgIconException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
