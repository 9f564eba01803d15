/*
 * Shows the redundant option only for controller and protocol pairs listed in
 * ControllerToProtocolWithRedundancy, and clears it where redundancy is not allowed. When the
 * controller or protocol is unset, the option is hidden and set to false.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.System
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetRedundantVisibility : TelecontrolConfiguratorTriggeredAction
    {
        public SetRedundantVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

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
            var controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            var protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);
            var redundantOption = TelecontrolConfiguratorStructureHelper.GetRedundantOption(model);

            if (controllerOption.HasValue && protocolOption.HasValue)
            {
                // Redundancy is allowed only if the controller has an entry and that entry's
                // protocols contain the current protocol.
                var isRedundant = Constants.TelecontrolConstants.ControllerToProtocolWithRedundancy.TryGetValue(controllerOption.Value, out var allowedProtocols) &&
                    allowedProtocols.Contains(protocolOption.Value);

                redundantOption.Visible = isRedundant;

                // An unset option stays unset. A held value is forced to false only when
                // redundancy is not allowed; when it is allowed, the held value stays as chosen.
                if (!redundantOption.HasValue)
                {
                    return;
                }

                if (!isRedundant)
                {
                    redundantOption.Value = false;
                }
            }
            else
            {
                // Unlike the branch above, the value is set to false here even when it was unset.
                redundantOption.Visible = false;
                redundantOption.Value = false;
            }
        }
    }
}
