/*
 * Declares two exception types, each with the usual three constructors that pass a message and an
 * inner exception on to Exception. Only BusinessModelException is marked serializable and has a
 * deserialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model.Exceptions
{
    public class IoControllerException : Exception
    {
        public IoControllerException() { }

        public IoControllerException(string message)
            : base(message) { }

        public IoControllerException(string message, Exception inner)
            : base(message, inner) { }
    }

    [Serializable]
    public class BusinessModelException : Exception
    {
        public BusinessModelException()
        {
        }

        public BusinessModelException(string message)
            : base(message)
        {
        }

        public BusinessModelException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime calls this when it restores a serialized instance; it rebuilds the base
        /// state from the stored info.
        /// </summary>
        protected BusinessModelException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
