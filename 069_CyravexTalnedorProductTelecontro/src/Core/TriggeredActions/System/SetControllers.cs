/*
 * Offers the controller choices from TelecontrolHelper.GetControllers whenever the
 * TelecontrolConfigurator object triggers the action. The list depends on no other selection. The
 * helper's result is passed to SetAvailableValuesAndTrySelectValue as the new choices on each run.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.System
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetControllers : TelecontrolConfiguratorTriggeredAction
    {
        public SetControllers(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "TelecontrolConfigurator";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);

            var controllers = TelecontrolHelper.GetControllers();

            SetAvailableValuesAndTrySelectValue(controllerOption, controllers);
        }
    }
}
