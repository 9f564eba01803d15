using System;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator
{
    /// <summary>
    /// Raised when the plant configurator's model or its resources are not as expected, such as an
    /// option of another type or a value its list does not hold.
    /// </summary>
    [Serializable]
    public class SiriusPlantConfiguratorException : Exception
    {
        public SiriusPlantConfiguratorException(string message)
            : base(message)
        {
        }

        public SiriusPlantConfiguratorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
