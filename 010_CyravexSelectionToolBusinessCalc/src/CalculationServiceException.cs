/*
 * Declares a serializable exception type that adds no state or behavior of its own and only
 * forwards the standard Exception constructors to the base class.
 */
using System;

namespace Cyravex.SelectionTool.Business.Calculation
{
    [Serializable]
    public class CalculationServiceException : Exception
    {
        public CalculationServiceException()
        {
        }
        public CalculationServiceException(string message) : base(message)
        {
        }
        public CalculationServiceException(string message, Exception inner) : base(message, inner)
        {
        }
        /// <summary>
        /// Rebuilds the exception from serialized data when it is deserialized; the base
        /// constructor restores the message and inner exception.
        /// </summary>
        protected CalculationServiceException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
