/*
 * Declares a serializable exception type for sizer configurator errors, with the usual empty,
 * message and message-plus-inner constructors.
 */
using System;

namespace Cyravex.Talnedor.Product.SizerConfigurator
{
    [Serializable]
    public class SizerConfiguratorException : Exception
    {
        public SizerConfiguratorException()
        {
        }

        public SizerConfiguratorException(string message)
            : base(message)
        {
        }

        public SizerConfiguratorException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
