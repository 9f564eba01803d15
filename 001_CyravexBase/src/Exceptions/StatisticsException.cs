/*
 * An Exception subclass that carries only what the base class stores: message, inner exception and
 * serialized state.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Exceptions
{
    public class StatisticsException : Exception
    {
        public StatisticsException()
        {
        }

        public StatisticsException(string message) : base(message)
        {
        }

        public StatisticsException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Only passes the serialization info to the base constructor, which restores every stored
        /// value.
        /// </summary>
        protected StatisticsException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
