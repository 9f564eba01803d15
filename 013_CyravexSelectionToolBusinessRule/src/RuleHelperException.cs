/*
 * Declares a serializable exception type that adds no state of its own, so each constructor hands
 * its arguments unchanged to the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Business.Rules
{
    [Serializable]
    public class RuleHelperException : Exception
    {
        public RuleHelperException()
        {
        }

        public RuleHelperException(string message) : base(message)
        {
        }

        public RuleHelperException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Used when deserializing, to rebuild the exception from the stored data.
        /// </summary>
        protected RuleHelperException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
