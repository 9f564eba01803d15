/*
 * Bridges interface-typed grid requests to the concrete details layout. Cell and network queries
 * are type-checked against the concrete view-model classes and then forwarded to the shared
 * DetailsLayout. The two change events are fired only when a caller invokes the matching Raise
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails
{
    internal class DetailsProvider : IDetailsProvider
    {
        private readonly DetailsLayout _layout;

        public DetailsProvider(DetailsLayout layout)
        {
            _layout = layout;
        }

        /// <summary>
        /// Neither event is raised from within this class; they fire only through
        /// RaiseCellDataChanged and RaiseNetworksChanged.
        /// </summary>
        public event Action CellDataChanged;

        public event Action NetworksChanged;

        public object GetCellData(ICircuitRow row, IModuleColumn column)
        {
            // Rows or columns of any other implementation get null instead of an exception, so the
            // grid shows an empty cell.
            if (!(row is CircuitRowViewModel detailsCircuitRow))
            {
                return null;
            }

            if (!(column is ModuleColumn moduleColumn))
            {
                return null;
            }

            return _layout.GetCellData(detailsCircuitRow, moduleColumn);
        }

        public IEnumerable<IDetailsNetwork> GetNetworks(ICircuit selectedCircuit)
        {
            if (!(selectedCircuit is CircuitViewModel circuit))
            {
                // An empty sequence rather than null lets callers enumerate the result without a
                // null check when no matching circuit is selected.
                return Enumerable.Empty<IDetailsNetwork>();
            }

            return _layout.GetNetworks(circuit);
        }

        public void RaiseCellDataChanged()
        {
            // The null-conditional call makes raising the event a no-op when nobody has
            // subscribed.
            CellDataChanged?.Invoke();
        }

        public void RaiseNetworksChanged()
        {
            NetworksChanged?.Invoke();
        }
    }
}
