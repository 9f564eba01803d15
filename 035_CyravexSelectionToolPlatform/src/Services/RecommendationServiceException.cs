/*
 * Declares a serializable exception type with no members of its own. Its four standard
 * constructors let callers raise it with or without a message and an inner cause.
 */
using System;
using System.Runtime.Serialization;


namespace Cyravex.SelectionTool.Platform.Services
{
#pragma warning disable S3871 // Exception types should be "public"
    [Serializable]
    public class RecommendationServiceException : Exception
#pragma warning restore S3871 // Exception types should be "public"
    {
        public RecommendationServiceException()
        {
        }


        public RecommendationServiceException(string message)
          : base(message)
        {
        }


        public RecommendationServiceException(string message, Exception inner)
          : base(message, inner)
        {
        }


        /// <summary>
        /// The serialization runtime calls this to rebuild the exception from stored data. It is
        /// protected so that derived types can chain to it.
        /// </summary>
        protected RecommendationServiceException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
    }
}
