namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// Whether the physical connection chooser creates a new cable connection between two ports
    /// or edits the cable of an existing one.
    /// </summary>
    public enum ConnectionConfigTypes
    {
        NewConnection,
        EditConnection
    }
}
