/*
 * Base for terms that map one input to one output and keep that input in Input, plus the exception
 * such terms throw, as NodeTerm does for a missing node.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Graph.GraphPathValues
{
    public abstract class TerminalTerm<TIn, TOut> : ITerminalTerm<TIn, TOut>, IInterpreterContext<TIn>
    {
        /// <summary>
        /// Terminal operation to be implemented by subclasses.
        /// </summary>
        public abstract TOut Interpret(TIn context);

        /// <summary>
        /// Only subclasses set this, as NodeTerm does first in Interpret.
        /// </summary>
        public TIn Input { get; protected set; }
    }

    [Serializable]
    public class TerminalTermException : Exception
    {
        public TerminalTermException() { }
        public TerminalTermException(string message) : base(message) { }
        public TerminalTermException(string message, Exception inner) : base(message, inner) { }
        protected TerminalTermException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
