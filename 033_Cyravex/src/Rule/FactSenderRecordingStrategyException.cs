/*
 * Exception thrown by the fact-sender recording strategy when a per-sender list is missing or has
 * the wrong type. It offers the usual four exception constructors, including the one needed to
 * rebuild it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Rule
{
    [Serializable]
    public class FactSenderRecordingStrategyException : Exception
    {
        #region Constructors

        public FactSenderRecordingStrategyException()
        {
        }

        public FactSenderRecordingStrategyException(string message)
            : base(message)
        {
        }

        public FactSenderRecordingStrategyException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Together with [Serializable], this lets the exception be restored from serialized data.
        /// </summary>
        protected FactSenderRecordingStrategyException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
