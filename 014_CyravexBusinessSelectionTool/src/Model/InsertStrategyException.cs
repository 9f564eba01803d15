/*
 * Exception with the standard message and inner-exception constructors, carrying no data of its
 * own.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    public class InsertStrategyException : Exception
    {
        public InsertStrategyException()
        { }

        public InsertStrategyException(string message)
            : base(message)
        { }

        public InsertStrategyException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Works with the Serializable attribute so the runtime can rebuild the exception when
        /// deserializing it.
        /// </summary>
        protected InsertStrategyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
