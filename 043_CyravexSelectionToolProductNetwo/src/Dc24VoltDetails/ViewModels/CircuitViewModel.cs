/*
 * Read-only holder for one circuit: which circuit it is, the text identifiers for its header and
 * info text, and its rows. All values are set once in the constructor and exposed through
 * getter-only properties.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// One circuit block of the 24 V details table with its rows.
    /// </summary>
    internal class CircuitViewModel : ICircuit
    {
        public CircuitViewModel(Circuits circuit, string headerTextId, string infoTextId, IEnumerable<CircuitRowViewModel> rows)
        {
            Circuit = circuit;
            HeaderTextId = headerTextId;
            InfoTextId = infoTextId;
            // ToList copies the rows at construction, so later changes to the passed sequence
            // don't reach Rows.
            Rows = rows.ToList();
        }

        public Circuits Circuit { get; }

        public string HeaderTextId { get; }

        public string InfoTextId { get; }

        public IEnumerable<ICircuitRow> Rows { get; }
    }
}
