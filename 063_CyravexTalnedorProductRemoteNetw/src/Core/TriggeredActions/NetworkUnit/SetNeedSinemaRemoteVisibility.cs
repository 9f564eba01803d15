/*
 * For each network unit row, shows the accessories list and the need-Sinema option only when that
 * row's accessories list has at least one element. It re-runs when the network units or a device
 * selection change. Both flags follow the same test: a count of 0 hides both, and a count of 2
 * shows both.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
    class SetNeedSinemaRemoteVisibility : NetworkUnitTriggeredActionBase
    {
        public SetNeedSinemaRemoteVisibility(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NetworksUnits";
                yield return "Device";
            }
        }

        protected override void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
        {
            UserSelectionConfiguratorList accessoriesList = StructureHelper.GetAccessoriesList(model, row);
            UserSelectionConfiguratorOptionalBool needSinemaRemote = StructureHelper.GetNeedSinemaPlatformOption(model, row);

            accessoriesList.Visible = accessoriesList.Count > 0;
            needSinemaRemote.Visible = accessoriesList.Count > 0;
        }
    }
}
