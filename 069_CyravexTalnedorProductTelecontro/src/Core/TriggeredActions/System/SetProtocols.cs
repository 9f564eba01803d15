/*
 * Fills the protocol option from the selected controller. With no controller selected, the option
 * is hidden and given no available values. Otherwise it is shown with the protocols that
 * TelecontrolConstants.ControllerToProtocol maps to that controller. A controller that is not a
 * key in that table gets an empty list.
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
    internal class SetProtocols : TelecontrolConfiguratorTriggeredAction
    {
        #region  Constructors

        public SetProtocols(ServiceWrapper serviceWrapper)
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
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            UserSelectionConfiguratorOptionalString protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);

            // Hidden first and then emptied, so no protocols stay selectable while the controller
            // is unset.
            if (!controllerOption.HasValue)
            {
                protocolOption.Visible = false;
                SetAvailableValuesAndTrySelectValue(protocolOption, Enumerable.Empty<string>());
                return;
            }

            // Set visible before the lookup, so a controller missing from the table still shows
            // the option, only with no values.
            protocolOption.Visible = true;

            // Example: a controller key present in ControllerToProtocol passes its mapped
            // protocols on. A missing key makes TryGetValue false, and the empty sequence is used.
            SetAvailableValuesAndTrySelectValue(
                protocolOption,
                TelecontrolConstants.ControllerToProtocol.TryGetValue(
                    controllerOption.Value,
                    out IEnumerable<string> availableValues)
                    ? availableValues
                    : Enumerable.Empty<string>());
        }

        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
