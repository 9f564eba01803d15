using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    /// <summary>
    ///     Exception for all Ca01 Exceptions
    /// </summary>
    [Serializable]
    public class Ca01Exception : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Ca01Exception" /> class.
        /// </summary>
        public Ca01Exception()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Ca01Exception" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public Ca01Exception(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Ca01Exception" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="inner">The inner exception.</param>
        public Ca01Exception(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Ca01Exception" /> class.
        /// </summary>
        /// <param name="info">The SerializationInfo information.</param>
        /// <param name="context">The StreamingContext context.</param>
        protected Ca01Exception(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

	}
}
