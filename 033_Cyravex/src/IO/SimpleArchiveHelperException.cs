/*
 * Exception type for the archive helpers with the standard constructors; the protected one
 * restores an instance during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.IO
{
    [Serializable]
    public class SimpleArchiveHelperException : Exception
    {
        public SimpleArchiveHelperException()
        {
        }

        public SimpleArchiveHelperException(string message) : base(message)
        {
        }

        public SimpleArchiveHelperException(string message, Exception inner) : base(message, inner)
        {
        }

        protected SimpleArchiveHelperException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
