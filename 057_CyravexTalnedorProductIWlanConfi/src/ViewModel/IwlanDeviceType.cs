namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    /// <summary>
    /// Device kinds that can be configured.
    /// </summary>
    public enum IwlanDeviceType
    {
        /// <summary>
        /// No explicit values are set, so the members take 0, 1, 2 and 3 in declaration order.
        /// </summary>
        AccessPoint,
        /// <summary>
        /// Reordering the members changes their numeric values.
        /// </summary>
        Client,
        /// <summary>
        /// Has the value 2.
        /// </summary>
        DirectSelection,
        /// <summary>
        /// A controller: its device cannot be edited and it shows no top interface.
        /// </summary>
        Controller
    }
}
