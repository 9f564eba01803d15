/*
 * Thrown by patch groups when a patch cannot be placed or a recorded object is malformed; the
 * constructors follow the standard exception pattern.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Undo
{
    [Serializable]
    public class PatchGroupException : Exception
    {
        public PatchGroupException() : base()
        {
        }

        public PatchGroupException(string message) : base(message)
        {
        }

        public PatchGroupException(string message, Exception inner) : base(message, inner)
        {
        }

        protected PatchGroupException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
