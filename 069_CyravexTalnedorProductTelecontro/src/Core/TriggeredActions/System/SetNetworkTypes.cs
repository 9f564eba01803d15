/*
 * Refreshes the "NetworkType" option when controller or protocol changes. If either is unset, the
 * option is hidden and given no available values. Otherwise TelecontrolHelper.GetNetworkTypes is
 * asked for the non-redundant types, and the option is shown only when that list has at least one
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.System
{
    internal class SetNetworkTypes: TelecontrolConfiguratorTriggeredAction
    {
        #region  Constructors

        public SetNetworkTypes(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        #endregion  Constructors

        #region Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Controller";
                yield return "Protocol";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);

            UserSelectionConfiguratorOptionalString protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);

            UserSelectionConfiguratorOptionalString networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(
                model,
                "NetworkType");

            // Both values are required, because GetNetworkTypes takes the controller and protocol
            // values directly.
            if (!controllerOption.HasValue || !protocolOption.HasValue)
            {
                networkTypeOption.Visible = false;
                SetAvailableValuesAndTrySelectValue(networkTypeOption, Enumerable.Empty<string>());
                return;
            }

            // The third argument false requests non-redundant types. The redundant network type
            // actions pass true for "RedundantNetworkType".
            IEnumerable<string> availableValues = TelecontrolHelper.GetNetworkTypes(controllerOption.Value, protocolOption.Value, false);
            // Example: a controller and protocol pair with no network types gives an empty list,
            // so the option is hidden and left with no values to choose.
            networkTypeOption.Visible = availableValues.Any();
            SetAvailableValuesAndTrySelectValue(networkTypeOption, availableValues);
        }
        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
