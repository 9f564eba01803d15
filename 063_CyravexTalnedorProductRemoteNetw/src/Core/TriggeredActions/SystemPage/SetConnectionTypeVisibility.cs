/*
 * Shows the connection type option only when a remote networks value is set and is not Scalance,
 * re-checking when the remote networks option changes. An unset value is handled separately and
 * hides the option explicitly. Example: Scalance hides it, and any other chosen value shows it.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.SystemPage
{
    internal class SetConnectionTypeVisibility : RemoteNetworksConfiguratorTriggeredAction
    {
        public SetConnectionTypeVisibility(ServiceWrapper serviceWrapper) 
            : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RemoteNetworks";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString remoteNetworks = StructureHelper.GetRemoteNetworksOption(model);
            UserSelectionConfiguratorOptionalString connectiontype = StructureHelper.GetRemoteNetworksTypeOption(model);

            if (remoteNetworks.HasValue)
            {
                connectiontype.Visible = !remoteNetworks.ValueIsEqualTo("RemoteNetworksConfigurator.RemoteNetworks.Scalance");
                return;
            }

            // Reached only when remote networks has no value.
            connectiontype.Visible = false;
        }
    }
}
