/*
 * Exception type for this state component. The business state client throws it when a requested
 * state type has no registered instance, and the protected constructor restores it during
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Program.State
{
    [Serializable]
    public class StateAppComponentException : Exception
    {
        public StateAppComponentException() { }

        public StateAppComponentException(string message) : base(message) { }

        public StateAppComponentException(string message, Exception inner) : base(message, inner) { }

        protected StateAppComponentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
