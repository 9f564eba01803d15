namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    /// <summary>
    /// Trigger names of the RFID actions that run when the configurator starts.
    /// </summary>
    internal struct RfidConfiguratorTriggeredActionNames
    {
        /// <summary>
        /// The root node of the model, which the first run over the whole model counts as changed:
        /// the properties page is initialised when the configurator starts, as the code reader
        /// system page is.
        /// </summary>
        public const string InitializeProperties = RfidStructureNames.RootName;
    }
}
