/*
 * Hides a network unit's antenna accessories list when its connection equals wired and shows it
 * otherwise, re-checking every row when the Connection option changes. The device creator skips a
 * hidden list, so this flag also decides whether antenna articles are ordered.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
    class SetAntennaAccessoriesVisibility : NetworkUnitTriggeredActionBase
    {
        public SetAntennaAccessoriesVisibility(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "Connection"; }
        }

        protected override void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
        {
            UserSelectionConfiguratorOptionalString connection = StructureHelper.GetConnectionOption(model, row);
            

            UserSelectionConfiguratorList antennaAccessoriesUnits = StructureHelper.GetAntennaAccessoriesUnitList(model, row);
            
            antennaAccessoriesUnits.Visible = !connection.ValueIsEqualTo("RemoteNetworksConfigurator.ConnectionType.Wired");
        }
    }
}
