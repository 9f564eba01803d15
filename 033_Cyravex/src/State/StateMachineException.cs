using System;
using System.Runtime.Serialization;

namespace Cyravex.State
{
    /// <summary>
    /// Thrown for structural errors such as duplicate states or transitions, missing endpoints, and
    /// a missing InitialState, FinalState or NullTransition. The serialization constructor lets it
    /// cross app domains.
    /// </summary>
    [Serializable]
    public class StateMachineException : Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="StateMachineException"/>.
        /// </summary>
        public StateMachineException()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StateMachineException"/>.
        /// </summary>
        public StateMachineException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StateMachineException"/>.
        /// </summary>
        public StateMachineException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StateMachineException"/>.
        /// </summary>
        protected StateMachineException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
