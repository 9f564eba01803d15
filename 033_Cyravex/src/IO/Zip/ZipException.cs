/*
 * Exception type for the zip namespace, offering the standard constructors, including the
 * protected serialization one.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.IO.Zip
{
    [Serializable]
    public class ZipException : Exception
    {
        public ZipException()
        {
        }

        public ZipException(string message) : base(message)
        {
        }

        public ZipException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ZipException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
