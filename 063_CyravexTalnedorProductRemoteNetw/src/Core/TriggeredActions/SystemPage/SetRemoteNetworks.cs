/*
 * Loads the remote networks option's choices from RemoteNetworksHelper.GetRemoteNetworksValues
 * when the RemoteNetworksConfigurator trigger fires, and passes them to
 * SetAvailableValuesAndSelectValue. SetConnectionType, SetConnectionTypeVisibility and
 * SetPagesVisibility react to the RemoteNetworks trigger, so the values filled here feed those
 * actions.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.SystemPage
{
    internal class SetRemoteNetworks : RemoteNetworksConfiguratorTriggeredAction
    {
        public SetRemoteNetworks(ServiceWrapper serviceWrapper) 
            : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RemoteNetworksConfigurator";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString remoteNetworks = StructureHelper.GetRemoteNetworksOption(model);

            IEnumerable<string> itemsValues = RemoteNetworksHelper.GetRemoteNetworksValues();

            SetAvailableValuesAndSelectValue(remoteNetworks, itemsValues);
        }
    }
}
