/*
 * Defines a serializable exception with the usual four constructors, so callers can raise it bare,
 * with a message, or wrapping an inner exception as its cause.
 */
using System;

namespace Cyravex.SelectionTool.Program.Solution
{
    [Serializable]
    public class SolutionGraphAppComponentException : Exception
    {
        public SolutionGraphAppComponentException() { }
        public SolutionGraphAppComponentException(string message) : base(message) { }
        public SolutionGraphAppComponentException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data when it is deserialized.
        /// </summary>
        protected SolutionGraphAppComponentException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        : base(info, context) { }
    }
}
