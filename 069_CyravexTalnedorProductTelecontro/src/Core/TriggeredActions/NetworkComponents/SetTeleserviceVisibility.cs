/*
 * Shows the teleservice option only when controller S7_1200, the St7 protocol and a set redundant
 * network type all hold, and hides it otherwise. The checks match those SetTeleservice uses to
 * fill the option. So the option is visible in the cases where its choices come from
 * TelecontrolHelper.GetTeleserviceValues, and hidden where they are emptied.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    using global::System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetTeleserviceVisibility : TelecontrolConfiguratorTriggeredAction
    {
        public SetTeleserviceVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // Like SetTeleservice, this action also runs when the controller or protocol
                // changes.
                yield return "Redundant";
                yield return "RedundantNetworkType";
                yield return "Protocol";
                yield return "Controller";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            var protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);
            var networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "RedundantNetworkType");

            var teleserviceOption = TelecontrolConfiguratorStructureHelper.GetTeleserviceOption(model);

            // The checks run in order, and the first one that fails hides the option. Its value
            // and choices are not touched here.
            if (!controllerOption.ValueIsEqualTo("S7_1200"))
            {
                teleserviceOption.Visible = false;

                return;
            }

            if (!protocolOption.ValueIsEqualTo("TelecontrolConfigurator.Protocol.St7"))
            {
                teleserviceOption.Visible = false;

                return;
            }

            if (!networkTypeOption.HasValue)
            {
                teleserviceOption.Visible = false;

                return;
            }

            // Visible is assigned on every path, so the option never keeps the visibility it had
            // under an earlier selection.
            teleserviceOption.Visible = true;
        }
    }
}
