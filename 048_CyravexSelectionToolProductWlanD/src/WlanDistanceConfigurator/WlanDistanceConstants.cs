namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator
{
    /// <summary>
    /// Prefix and resource path shared inside this assembly only.
    /// </summary>
    internal struct WlanDistanceConstants
    {
        #region Constants and Fields
        /// <summary>
        ///   Prefix für Keynamen.
        /// </summary>
        public const string ConfiguratorPrefix = "WlanDistanceConfigurator";

        /// <summary>
        ///   Pfad zum Icon.
        /// </summary>
        public const string ConfiguratorIconPath = "/Product.WlanDistanceConfigurator;component/Views/Icons/";
        #endregion
    }
}
