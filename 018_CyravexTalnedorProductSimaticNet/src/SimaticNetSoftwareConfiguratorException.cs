/*
 * Exception type the configurator throws for an unsupported device type; its four constructors
 * only forward to System.Exception, including the protected one that rebuilds an instance from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator
{
    [Serializable]
    public class SimaticNetSoftwareConfiguratorException : Exception
    {

        public SimaticNetSoftwareConfiguratorException()
        {
        }

        public SimaticNetSoftwareConfiguratorException(string message) : base(message)
        {
        }

        public SimaticNetSoftwareConfiguratorException(string message, Exception inner) : base(message, inner)
        {
        }

        protected SimaticNetSoftwareConfiguratorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
