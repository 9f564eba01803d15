/*
 * Sets the access point option from the possible access point that IwlanStructureHelper finds in
 * the model graph, or clears it when there is none. The action is tied to the AccessPoint option
 * through Triggers, and Execute ignores the changed options it is given.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

    internal class SetAccessPointValue : IwlanTriggeredActionBase
    {
        public SetAccessPointValue(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            // The single option name this action is registered against.
            get { yield return "AccessPoint"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var possibleAccessPointOption = IwlanStructureHelper.GetPossibleAccessPointOption(model);
            var accessPointOption = IwlanStructureHelper.GetAccessPointOption(model);
            // An empty candidate clears the value so that no earlier access point stays selected.
            if (!possibleAccessPointOption.HasValue)
            {
                accessPointOption.ClearValue();
            }
            else
            {
                accessPointOption.Value = possibleAccessPointOption.Value;
            }
        }
    }
}
