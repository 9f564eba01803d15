using System;
using System.Runtime.Serialization;

namespace Cyravex.Talnedor.Product.IWlanConfigurator
{
    /// <summary>
    /// Raised for faults inside the IWLAN configurators, such as a list or option name the model
    /// does not know.
    /// </summary>
    [Serializable]
    public class IwlanConfiguratorException : Exception
    {
        public IwlanConfiguratorException()
        {
        }

        public IwlanConfiguratorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure reachable through InnerException.
        /// </summary>
        public IwlanConfiguratorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected IwlanConfiguratorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
