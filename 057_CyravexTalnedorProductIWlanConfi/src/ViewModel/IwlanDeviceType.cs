namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    /// <summary>
    /// Device kinds that can be configured.
    /// </summary>
    public enum IwlanDeviceType
    {
        /// <summary>
        /// No explicit values are set, so the members take 0, 1 and 2 in declaration order.
        /// </summary>
        AccessPoint,
        /// <summary>
        /// Reordering the members changes their numeric values.
        /// </summary>
        Client,
        /// <summary>
        /// Has the value 2, the last in declaration order.
        /// </summary>
        DirectSelection
    }
}
