using System;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls
{
    /// <summary>
    /// Supplies the 24 V details table with the content of its cells and the networks of a
    /// circuit, and tells it when either has to be read again.
    /// </summary>
    public interface IDetailsProvider
    {
        event Action CellDataChanged;

        event Action NetworksChanged;

        object GetCellData(ICircuitRow row, IModuleColumn column);

        IEnumerable<IDetailsNetwork> GetNetworks(ICircuit selectedCircuit);
    }
}
