using System;
using System.Runtime.Serialization;

namespace Cyravex.Talnedor.Product.IdentConfigurator
{
    /// <summary>
    /// Raised when the identification configurators meet a device type, list or model they do not
    /// know.
    /// </summary>
    [Serializable]
    public class IdentConfiguratorException : Exception
    {
        public IdentConfiguratorException(string message) : base(message)
        {
        }

        protected IdentConfiguratorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
