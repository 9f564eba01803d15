using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls
{
    /// <summary>
    /// One block of rows in the 24 V details table, e.g. the 1L or the 2L circuit.
    /// </summary>
    public interface ICircuit
    {
        string HeaderTextId { get; }

        string InfoTextId { get; }

        IEnumerable<ICircuitRow> Rows { get; }
    }
}
