using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    /// <summary>
    ///     Exception for failures while checking, loading or starting an update
    /// </summary>
    [Serializable]
    public class UpdateException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UpdateException" /> class.
        /// </summary>
        public UpdateException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UpdateException" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public UpdateException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UpdateException" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="inner">The inner exception.</param>
        public UpdateException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UpdateException" /> class.
        /// </summary>
        /// <param name="info">The SerializationInfo information.</param>
        /// <param name="context">The StreamingContext context.</param>
        protected UpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
