/*
 * Fills the choices of the TIM option from the controller, protocol and network type selections.
 * An unset selection empties the choices. Otherwise ControllerToProtocolToNetworkTypeToTims is
 * looked up by controller and then by protocol. That gives a list of entries whose Key is a
 * network type, and the Values of the entry matching the current network type become the choices.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetTim : TelecontrolConfiguratorTriggeredAction
    {
        public SetTim(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Controller";
                yield return "NetworkType";
                yield return "Protocol";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var controller = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            var protocol = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);
            // The primary network type is used here; the redundant one plays no part in the TIM
            // choices.
            var networkType = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "NetworkType");

            var timsOption = TelecontrolConfiguratorStructureHelper.GetTimOption(model);

            if (!controller.HasValue)
            {
                SetAvailableValuesAndTrySelectValue(timsOption, Enumerable.Empty<string>());

                return;
            }

            if (!protocol.HasValue)
            {
                SetAvailableValuesAndTrySelectValue(timsOption, Enumerable.Empty<string>());

                return;
            }

            if (!networkType.HasValue)
            {
                SetAvailableValuesAndTrySelectValue(timsOption, Enumerable.Empty<string>());

                return;
            }

            // When the controller or protocol has no entry in the table, the choices are emptied,
            // as in the empty-list case below.
            if (!TelecontrolConstants.ControllerToProtocolToNetworkTypeToTims.TryGetValue(controller.Value, out var networkTypeToTims))
            {
                SetAvailableValuesAndTrySelectValue(timsOption, Enumerable.Empty<string>());
                return;
            }

            // Despite its name, networkTypeToTims is keyed by the protocol value at this step.
            if (!networkTypeToTims.TryGetValue(protocol.Value, out var tims))
            {
                SetAvailableValuesAndTrySelectValue(timsOption, Enumerable.Empty<string>());
                return;
            }

            // Takes the first entry whose Key equals the network type, so any later match is
            // ignored. Example: for network type X with entries keyed X and Y, the Values of the X
            // entry are offered.
            var initialValue = tims.FirstOrDefault(item => item.Key == networkType.Value);

            // If no entry matches this network type, the choices are emptied, the same as when a
            // table lookup fails.
            if (initialValue == null)
            {
                SetAvailableValuesAndTrySelectValue(timsOption, Enumerable.Empty<string>());

                return;
            }

            SetAvailableValuesAndTrySelectValue(timsOption, initialValue.Values);
        }
    }
}
