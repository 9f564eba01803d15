/*
 * Rule tied to the Controller, NetworkType and Protocol options. It shows the TIM option only for
 * a controller and protocol pair listed in TelecontrolConstants.ControllerToTimProtocols. Any
 * missing selection, or a controller with no entry, hides it.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    internal class SetTimVisibility : TelecontrolConfiguratorTriggeredAction
    {
        public SetTimVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        { }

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
            var controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            var protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);
            var networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "NetworkType");
            var timOption = TelecontrolConfiguratorStructureHelper.GetTimOption(model);

            if (!controllerOption.HasValue)
            {
                timOption.Visible = false;
                return;
            }

            if (!protocolOption.HasValue)
            {
                timOption.Visible = false;
                return;
            }

            // The network type must be selected, but its value does not affect the result.
            if (!networkTypeOption.HasValue)
            {
                timOption.Visible = false;
                return;
            }

            if (!TelecontrolConstants.ControllerToTimProtocols.TryGetValue(controllerOption.Value, out var availableProtocolsForTims))
            {
                timOption.Visible = false;
                return;
            }

            // The match is an exact string comparison. For example, if the controller's entry
            // lists two protocols, the TIM option is visible only when the selected protocol
            // equals one of them; otherwise it is hidden.
            timOption.Visible = availableProtocolsForTims.Any(protocol => protocol == protocolOption.Value);
        }
    }
}
