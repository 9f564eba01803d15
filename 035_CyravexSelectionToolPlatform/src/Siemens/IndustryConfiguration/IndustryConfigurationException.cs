using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    ///     Exception for all Industry Configuration Exceptions
    /// </summary>
    [Serializable]
    public class IndustryConfigurationException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="IndustryConfigurationException" /> class.
        /// </summary>
        public IndustryConfigurationException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="IndustryConfigurationException" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public IndustryConfigurationException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="IndustryConfigurationException" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="inner">The inner exception.</param>
        public IndustryConfigurationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="IndustryConfigurationException" /> class.
        /// </summary>
        /// <param name="info">The SerializationInfo information.</param>
        /// <param name="context">The StreamingContext context.</param>
        protected IndustryConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
