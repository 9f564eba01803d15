/*
 * Navigates to the article selector for the cable-and-plug device in the same project as
 * SourceDevice. If that project has no device with type id CableAndPlug, it runs the create
 * command and looks again. Navigation only happens once such a device is found.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class GoToConnectedCablesAndPlugsDeviceCommand : ApplicationCommand
    {
        #region properties
        public Device SourceDevice { get; set; }
        #endregion
        #region methods
        public override bool CanExecute(object parameter)
        {
            return null != SourceDevice;
        }

        public override void Execute(object parameter)
        {
            // Execute repeats the guard because callers may invoke it without checking CanExecute
            // first.
            if (!CanExecute(parameter))
            {
                return;
            }
            Project parent = SolutionGraph.GetProject(SourceDevice);
            Device targetDevice = GetTargetDevice(parent);

            if (null == targetDevice)
            {
                // Creation may not produce a device, so the lookup is repeated and the null check
                // below still guards navigation.
                new CreateConnectedCablesAndPlugsDeviceCommand { SourceDevice = SourceDevice }.Execute(null);
                targetDevice = GetTargetDevice(parent);
            }
            if (null != targetDevice)
            {
                GoToAppModuleHelper.GoToArticleSelector(this, targetDevice, StateMachineClientBusiness, StateMachineClientApplication);
            }
        }

        private Device GetTargetDevice(Project parent)
        {
            // Returns the first matching device when there are several, or null when the project
            // has none.
            return SolutionGraph.GetDevices(parent).FirstOrDefault(s => s.DeviceTypeId == "CableAndPlug");
        }
        #endregion
    }
}
