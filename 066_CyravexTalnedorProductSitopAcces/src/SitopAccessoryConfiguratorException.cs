using System;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator
{
    /// <summary>
    /// Raised when the SITOP accessory model and its initializer are out of step, such as for a
    /// list name the initializer does not know.
    /// </summary>
    [Serializable]
    public class SitopAccessoryConfiguratorException : Exception
    {
        public SitopAccessoryConfiguratorException(string message)
            : base(message)
        {
        }
    }
}
