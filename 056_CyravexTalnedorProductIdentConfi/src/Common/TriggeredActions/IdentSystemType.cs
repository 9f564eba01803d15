namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    /// <summary>
    /// Kinds of identification system the triggered actions distinguish.
    /// </summary>
    internal enum IdentSystemType
    {
        IdentPlantConfiguration,
        IdentCommunication,
        IdentTransponder,
        RfidSystems,
        CodeReaderSystems,
        HandheldSystems,

        /// <summary>
        /// The systems the accessory, cable and connection page actions tell apart from those
        /// above: their communication module is chosen in their own model, while the systems above
        /// take it from the communication device they are connected to.
        /// </summary>
        Traditional,
        Ident2,
        Stationary,
    }
}
