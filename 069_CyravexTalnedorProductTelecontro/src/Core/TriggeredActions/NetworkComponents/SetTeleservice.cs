/*
 * Fills the choices of the teleservice option. Choices are offered only for controller S7_1200
 * with the St7 protocol and a redundant network type set. In that case
 * TelecontrolHelper.GetTeleserviceValues supplies them from the redundant network type; in every
 * other case the choices are emptied. SetTeleserviceVisibility applies the same three checks to
 * show or hide the option.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetTeleservice : TelecontrolConfiguratorTriggeredAction
    {
        public SetTeleservice(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Runs on the same selections as SetTeleserviceVisibility, so the choices and the
        /// visibility are updated together.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Controller";
                yield return "Protocol";
                yield return "Redundant";
                yield return "RedundantNetworkType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            var protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);
            // The teleservice choices depend on the redundant network type, not the primary one.
            var networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "RedundantNetworkType");

            var teleserviceOption = TelecontrolConfiguratorStructureHelper.GetTeleserviceOption(model);

            // Each failed check empties the choices instead of leaving values from an earlier
            // selection.
            if (!controllerOption.ValueIsEqualTo("S7_1200"))
            {
                SetAvailableValuesAndTrySelectValue(teleserviceOption, Enumerable.Empty<string>());

                return;
            }

            if (!protocolOption.ValueIsEqualTo("TelecontrolConfigurator.Protocol.St7"))
            {
                SetAvailableValuesAndTrySelectValue(teleserviceOption, Enumerable.Empty<string>());

                return;
            }
            if (!networkTypeOption.HasValue)
            {
                SetAvailableValuesAndTrySelectValue(teleserviceOption, Enumerable.Empty<string>());

                return;
            }

            var availableValues = TelecontrolHelper.GetTeleserviceValues(networkTypeOption.Value);
            SetAvailableValuesAndTrySelectValue(teleserviceOption, availableValues);
        }
    }
}
