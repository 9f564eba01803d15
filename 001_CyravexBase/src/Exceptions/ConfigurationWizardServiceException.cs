/*
 * An Exception subclass that adds no fields and forwards its message, inner exception or
 * serialized data to the matching base constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Exceptions
{
    [Serializable]
    public class ConfigurationWizardServiceException : Exception
    {
        public ConfigurationWizardServiceException()
        {
        }

        public ConfigurationWizardServiceException(string message) : base(message)
        {
        }

        public ConfigurationWizardServiceException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the base restores all the state, since this
        /// class holds none of its own.
        /// </summary>
        protected ConfigurationWizardServiceException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
