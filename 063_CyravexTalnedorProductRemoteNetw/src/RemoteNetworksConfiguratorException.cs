using System;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator
{
    /// <summary>
    /// Raised when the remote networks model and its factory are out of step, such as for a list
    /// name the factory does not know.
    /// </summary>
    [Serializable]
    public class RemoteNetworksConfiguratorException : Exception
    {
        public RemoteNetworksConfiguratorException(string message)
            : base(message)
        {
        }
    }
}
