using System;

namespace Cyravex.Talnedor.Product.NewDevice
{
    /// <summary>
    /// Thrown or logged when the new device module cannot build its catalog, create the chosen
    /// device or navigate on after the creation.
    /// </summary>
    [Serializable]
    public class NewDeviceException : Exception
    {
        public NewDeviceException(string message) : base(message)
        {
        }

        public NewDeviceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
