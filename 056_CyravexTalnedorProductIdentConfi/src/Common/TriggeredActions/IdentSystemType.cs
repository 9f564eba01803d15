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
    }
}
