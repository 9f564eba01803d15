namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// Kinds of additional information the core asks the configurator view to show.
    /// </summary>
    public enum AdditionalInfoTypes
    {
        /// <summary>
        /// Choose the cable and plugs of a physical connection between two ports.
        /// </summary>
        PhysicalInterfaceChooseMedium
    }
}
