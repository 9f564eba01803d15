/*
 * Fills the connection type option's available values when the remote networks choice changes. If
 * remote networks has no value or is Scalance, the list is emptied; otherwise it gets the values
 * from RemoteNetworksHelper.GetRemoteNetworksTypeValues. SetConnectionTypeVisibility hides the
 * option under the same condition, so an empty list and a hidden option go together.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.SystemPage
{
    internal class SetConnectionType : RemoteNetworksConfiguratorTriggeredAction
    {
        public SetConnectionType(ServiceWrapper serviceWrapper) 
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

            if (!remoteNetworks.HasValue || remoteNetworks.ValueIsEqualTo("RemoteNetworksConfigurator.RemoteNetworks.Scalance"))
            {
                SetAvailableValuesAndSelectValue(connectiontype, Enumerable.Empty<string>());
                return;
            }

            // Every remote networks value other than Scalance gets the same full list of types.
            IEnumerable<string> itemsValues = RemoteNetworksHelper.GetRemoteNetworksTypeValues();

            SetAvailableValuesAndSelectValue(connectiontype, itemsValues);
        }
    }
}
