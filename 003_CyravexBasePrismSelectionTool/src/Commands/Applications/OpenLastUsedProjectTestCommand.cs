/*
 * Test helper that reopens the most recent project and jumps to a device of type
 * "IWLAN_DistanceCalculator". If that device exists, it is selected in the business state machine
 * and the "WlanDistanceCalculator" project module is opened.
 */
using System.Linq;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class OpenLastUsedProjectTestCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter) => true;

        public override void Execute(object parameter)
        {
            // Only the first entry of the recent-projects list is used; an empty list or an entry
            // without a path ends the command.
            var lastFile = AppSettings.RecentProjects.FirstOrDefault();

            if (string.IsNullOrEmpty(lastFile?.Path))
            {
                return;
            }

            // The open runs synchronously here, so SolutionGraph is queried afterwards for the
            // newly loaded devices.
            var openCommand = new FileOpenCommand { FilePath = lastFile.Path };
            openCommand.Execute(null);

            // The first device with this type id is taken; without one, no selection or module
            // change happens.
            var distanceCalculator = SolutionGraph.GetIdentifiables<Device>().FirstOrDefault(
                item => item.DeviceTypeId == "IWLAN_DistanceCalculator");

            if (null == distanceCalculator)
            {
                return;
            }

            StateMachineClientBusiness.Process(new DevicesSelectedMessage(this, distanceCalculator));
            StateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, "WlanDistanceCalculator"));
        }
    }
}
