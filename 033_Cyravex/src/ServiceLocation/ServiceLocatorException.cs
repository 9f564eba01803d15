using System;
using System.Runtime.Serialization;

namespace Cyravex.ServiceLocation
{
    /// <summary>
    /// Thrown when ServiceLocator.Current is read before a delegate has been set. The serialization
    /// constructor lets it cross app domains.
    /// </summary>
    [Serializable]
    public class ServiceLocatorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ServiceLocatorException"/>.
        /// </summary>
        public ServiceLocatorException()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceLocatorException"/>.
        /// </summary>
        public ServiceLocatorException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceLocatorException"/>.
        /// </summary>
        public ServiceLocatorException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceLocatorException"/>.
        /// </summary>
        protected ServiceLocatorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
