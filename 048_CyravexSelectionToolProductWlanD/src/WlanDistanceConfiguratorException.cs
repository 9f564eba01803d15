using System;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator
{
    /// <summary>
    /// Raised when the WLAN distance model and its factory are out of step, such as for a list or
    /// an option the factory does not know.
    /// </summary>
    [Serializable]
    public class WlanDistanceConfiguratorException : Exception
    {
        public WlanDistanceConfiguratorException(string message)
            : base(message)
        {
        }
    }
}
