namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls
{
    /// <summary>
    /// One row of a circuit; its cells are asked from the details provider per module column.
    /// </summary>
    public interface ICircuitRow
    {
        string HeaderTextId { get; }

        string InfoTextId { get; }
    }
}
