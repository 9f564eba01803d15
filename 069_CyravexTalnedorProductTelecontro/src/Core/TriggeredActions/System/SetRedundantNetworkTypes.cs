/*
 * Fills the "RedundantNetworkType" choices from the redundant flag, the controller and the
 * protocol. An unset or false flag leaves the option with no available values. A true flag gets
 * the list from TelecontrolHelper.GetNetworkTypes with the redundancy argument true. Visibility is
 * not changed here. SetAdditionalNetworkType also writes this option's values for S7_400.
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
    internal class SetRedundantNetworkTypes : TelecontrolConfiguratorTriggeredAction
    {
        #region  Constructors

        public SetRedundantNetworkTypes(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        #endregion  Constructors

        #region Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Redundant";
                yield return "Protocol";
                yield return "Controller";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalBool redundantOption = TelecontrolConfiguratorStructureHelper.GetRedundantOption(model);

            UserSelectionConfiguratorOptionalString controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);

            UserSelectionConfiguratorOptionalString protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);

            UserSelectionConfiguratorOptionalString networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(
                model,
                "RedundantNetworkType");

            // An unset flag is handled like false. Both give an empty list.
            if (!redundantOption.HasValue)
            {
                SetAvailableValuesAndTrySelectValue(networkTypeOption, Enumerable.Empty<string>());
                return;
            }

            // Only an explicit true falls through to the lookup below.
            if (!redundantOption.Value)
            {
                SetAvailableValuesAndTrySelectValue(networkTypeOption, Enumerable.Empty<string>());
                return;
            }

            // Controller and protocol values are read directly, with no HasValue check in this
            // method. Example: flag true, so the option offers the redundant network types for
            // that pair.
            IEnumerable<string> availableValues = TelecontrolHelper.GetNetworkTypes(controllerOption.Value, protocolOption.Value, true);
            SetAvailableValuesAndTrySelectValue(networkTypeOption, availableValues);
        }

        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
