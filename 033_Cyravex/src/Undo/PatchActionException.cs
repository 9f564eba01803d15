/*
 * Exception for failures in patch actions; its constructors follow the standard pattern, with the
 * protected one restoring an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Undo
{
    [Serializable]
    public class PatchActionException : Exception
    {
        public PatchActionException() : base()
        {
        }

        public PatchActionException(string message) : base(message)
        {
        }

        public PatchActionException(string message, Exception inner) : base(message, inner)
        {
        }

        protected PatchActionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
