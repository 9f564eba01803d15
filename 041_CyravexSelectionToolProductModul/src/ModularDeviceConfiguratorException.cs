using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2
{
    /// <summary>
    /// An exception that can be thrown by the modular configurator UI
    /// </summary>
    [Serializable]
    public class ModularDeviceConfiguratorException : Exception
    {

        #region CONSTRUCTORS

        /// <inheritdoc />
        public ModularDeviceConfiguratorException()
        {
        }

        /// <inheritdoc />
        public ModularDeviceConfiguratorException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public ModularDeviceConfiguratorException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <inheritdoc />
        protected ModularDeviceConfiguratorException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        #endregion

    }
}
