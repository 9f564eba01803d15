/*
 * Opens the configurator for a device that exists in the solution graph. The device comes from the
 * command parameter when a Device is passed, otherwise from the Device property.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ConfigureDeviceCommand : ApplicationCommand
    {
        #region properties
        public Device Device { get; set; }
        #endregion
        #region methods
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Returns without effect when neither the property nor the parameter supplies a
            // device.
            if (null == Device && !(parameter is Device))
            {
                return;
            }
            // A Device parameter replaces the stored property value, so it also stays set for
            // later runs.
            if (parameter is Device)
            {
                Device = parameter as Device;
            }
            // Returns silently if the device is not present in the solution graph.
            if (!SolutionGraph.ExistsIdentifiable(Device))
            {
                return;
            }
            GoToAppModuleHelper.GoToConfigurator(this, Device, SolutionGraph, ProductApplicationService, StateMachineClientBusiness,
                                                 StateMachineClientApplication);

            base.Execute(parameter);

        }
        #endregion
    }
}
