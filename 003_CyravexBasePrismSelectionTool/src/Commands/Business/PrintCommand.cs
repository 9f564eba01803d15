/*
 * Opens the print dialog for a module shown inside a project. CanExecute needs
 * ModuleInProjectSelectedState and a Solution in the graph, and it rejects a selected device whose
 * type is a plant configuration. Execute picks OrderListReport mode for the "OrderList" module and
 * Report mode for any other module. It sends the dialog message to the application state machine,
 * records a Print statistic with the mode, and unsubscribes the handler it subscribed at the
 * start.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.DeviceTypes;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Graph;
using Cyravex.Messaging;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class PrintCommand : PrintCommandBase
    {
        #region Public Functions

        public override bool CanExecute(object parameter)
        {
            // Unlike PDF export, printing is not offered from the portal.
            if (!(StateMachineClientApplication.GetCurrentState() is ModuleInProjectSelectedState))
            {
                return false;
            }

            var stateBusiness = StateMachineClientBusiness.GetCurrentState();

            //check if a plant configuration is selected
            if (stateBusiness is DevicesSelectedState)
            {
                // A selected device whose type is listed in PlantConfigurations disables printing.
                string deviceTypeId = ((DevicesSelectedState)stateBusiness).Device.DeviceTypeId;
                if (PlantConfigurations.GetAll().Contains(deviceTypeId))
                {
                    return false;
                }
            }

            //check if a solution was selected
            return SolutionGraph.ExistsIdentifiable(i => i.Type == "Solution");
        }

        public override void Execute(object parameter)
        {
            //jump subscribe and unsubscribe to break the loop in CancelCommand
            Messenger.Subscribe<PrintDialogResultTechMessage>(PrintPdfExportDialogResult);

            var currentState = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            // This check repeats the CanExecute state check and returns early for any other state.
            if (!(currentState is ModuleInProjectSelectedState))
            {
                return;
            }

            PrintDialogResultTechMessage.Modes mode;

            //check if a orderlist is shown
            if (currentState.AppModule == "OrderList")
            {
                mode = PrintDialogResultTechMessage.Modes.OrderListReport;
                var orderListDialogMessage = new DialogModuleSelectedTechMessage(this, "PrintDialog", currentState.AppModule, "Project") { AdditionalInformation = mode };
                Logger.Info("OnPrintExecute() > DialogModuleSelectedTechMessage: " + orderListDialogMessage, this);
                StateMachineClientApplication.Process(orderListDialogMessage);
            }
            //otherwise
            else
            {
                mode = PrintDialogResultTechMessage.Modes.Report;
                //launch print dialog
                var message = new DialogModuleSelectedTechMessage(this, "PrintDialog", currentState.AppModule, "Project") { AdditionalInformation = mode };
                Logger.Info("OnPrintExecute() > DialogModuleSelectedTechMessage: " + message, this);
                StateMachineClientApplication.Process(message);
            }

            //record the statistics
            var additionalInformation = new KeyValuePair<string, string>("Mode", mode.ToString());
            StatisticsService.RecordAsync(StatisticsEventIds.Print, additionalInformation);

            //break the loop in CancelCommand
            Messenger.Unsubscribe<PrintDialogResultTechMessage>(PrintPdfExportDialogResult);
        }

        #endregion
    }
}
