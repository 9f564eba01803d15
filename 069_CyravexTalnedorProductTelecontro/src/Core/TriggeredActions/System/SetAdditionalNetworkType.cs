/*
 * Keeps the redundant flag and the "RedundantNetworkType" choices consistent with the selected
 * controller and protocol. Execute does nothing until both controller and protocol have values.
 * For "S7_400", the St7 protocol forces redundancy on and fills the redundant network types from
 * TelecontrolHelper.GetNetworkTypes with the redundancy argument true. Any other protocol on that
 * controller forces redundancy off with an empty list. For other controllers, only a redundant
 * flag that is true can change: it is cleared when ControllerToProtocolWithRedundancy does not
 * list the protocol for that controller.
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
    internal class SetAdditionalNetworkType : TelecontrolConfiguratorTriggeredAction
    {
        #region  Constructors

        public SetAdditionalNetworkType(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        #endregion  Constructors

        #region Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Protocol";
                yield return "Controller";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);

            if (!controllerOption.HasValue)
            {
                return;
            }

            // Fetched before the protocol check, but used only after both early returns.
            UserSelectionConfiguratorOptionalBool redundantOption = TelecontrolConfiguratorStructureHelper.GetRedundantOption(model);

            UserSelectionConfiguratorOptionalString protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);

            if (!protocolOption.HasValue)
            {
                return;
            }

            UserSelectionConfiguratorOptionalString redundantNetworkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(
                model,
                "RedundantNetworkType");

            // HasValue is already guaranteed by the early return above, so only the value
            // comparison decides here.
            if (controllerOption.HasValue && controllerOption.ValueIsEqualTo("S7_400"))
            {
                if (protocolOption.HasValue && protocolOption.ValueIsEqualTo("TelecontrolConfigurator.Protocol.St7"))
                {
                    redundantOption.Value = true;
                    IEnumerable<string> availableValues = TelecontrolHelper.GetNetworkTypes(controllerOption.Value, protocolOption.Value, true);
                    SetAvailableValuesAndTrySelectValue(redundantNetworkTypeOption, availableValues);

                    return;
                }

                // On S7_400 any protocol other than St7 turns redundancy off and leaves the
                // redundant network type with no available values.
                redundantOption.Value = false;
                SetAvailableValuesAndTrySelectValue(redundantNetworkTypeOption, Enumerable.Empty<string>());

                return;
            }

            // Example: the controller is not a key in the table, so TryGetValue is false and the
            // negated test is true; a redundant flag of true is then set to false. A flag that is
            // unset or already false is not touched, and the redundant network type values are
            // left as they are on this path.
            if (!(TelecontrolConstants.ControllerToProtocolWithRedundancy.TryGetValue(controllerOption.Value, out IEnumerable<string> protocols) &&
                protocols.Contains(protocolOption.Value)) && (redundantOption.HasValue && redundantOption.Value))
            {
                redundantOption.Value = false;
            }
        }

        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
