using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.File
{
    /// <summary>
    ///     Exception for an industry configuration file whose elements do not match what the visitor expects
    /// </summary>
    [Serializable]
    public class SiemensIndustryConfigurationVisitorException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SiemensIndustryConfigurationVisitorException" /> class.
        /// </summary>
        public SiemensIndustryConfigurationVisitorException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SiemensIndustryConfigurationVisitorException" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public SiemensIndustryConfigurationVisitorException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SiemensIndustryConfigurationVisitorException" /> class.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="inner">The inner exception.</param>
        public SiemensIndustryConfigurationVisitorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SiemensIndustryConfigurationVisitorException" /> class.
        /// </summary>
        /// <param name="info">The SerializationInfo information.</param>
        /// <param name="context">The StreamingContext context.</param>
        protected SiemensIndustryConfigurationVisitorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
