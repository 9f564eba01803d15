using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// One row of a circuit, named by its header text id; the info text id is optional.
    /// </summary>
    internal class CircuitRowViewModel : ICircuitRow
    {
        public CircuitRowViewModel(Circuits circuit, string headerTextId, string infoTextId = null)
        {
            Circuit = circuit;
            HeaderTextId = headerTextId;
            InfoTextId = infoTextId;
        }

        public Circuits Circuit { get; }

        public string HeaderTextId { get; }

        public string InfoTextId { get; }
    }
}
