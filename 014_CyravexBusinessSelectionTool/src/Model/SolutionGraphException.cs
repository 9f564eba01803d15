/*
 * Defines the exception for solution graph failures: three standard constructors plus the
 * protected constructor needed to deserialize this serializable class.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    public class SolutionGraphException : Exception
    {
        public SolutionGraphException() { }
        public SolutionGraphException(string message) : base(message) { }
        public SolutionGraphException(string message, Exception inner) : base(message, inner) { }

        protected SolutionGraphException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
