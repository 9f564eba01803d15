/*
 * Applies a per-row rule to every network unit row. Execute fetches the network units list, and
 * UpdateRows calls the subclass's UpdateRow on each row in the model's child order. Subclasses
 * supply only their Triggers and the row rule, so every row is re-evaluated, not only the one
 * whose option changed.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
    abstract class NetworkUnitTriggeredActionBase:RemoteNetworksConfiguratorTriggeredAction
    {
        protected NetworkUnitTriggeredActionBase(ServiceWrapper serviceWrapper) 
            : base(serviceWrapper)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorList NetworkUnits = StructureHelper.GetNetworkUnitsList(model);
            UpdateRows(model, NetworkUnits);
        }

        private void UpdateRows(IGraph model, UserSelectionConfiguratorList list)
        {
            // The rows are copied into a list first, so the enumeration is finished before any row
            // is updated.
            List<UserSelectionConfiguratorListElement> rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list).ToList();
            foreach (UserSelectionConfiguratorListElement row in rows)
            {
                UpdateRow(model, row);
            }
        }

        protected abstract void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row);
    }
}
