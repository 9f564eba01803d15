using System;

namespace Cyravex.SelectionTool.Product.PlantConfigurator
{
    /// <summary>
    /// Raised when the plant configurator meets a list it does not know or cannot build a device.
    /// </summary>
    [Serializable]
    public class PlantConfiguratorException : Exception
    {
        public PlantConfiguratorException(string message) : base(message)
        {
        }
    }
}
