/*
 * Opens the print dialog in PDF export mode from a module shown either in the portal or in a
 * project. CanExecute requires one of these two module states, rejects a selected device whose
 * type is a plant configuration, and needs a Solution in the graph. Execute subscribes
 * PrintPdfExportDialogResult, sends a DialogModuleSelectedTechMessage carrying the location to the
 * application state machine, and then unsubscribes.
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
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class PdfExportCommand : PrintCommandBase
    {
        #region Public Functions

        public override bool CanExecute(object parameter)
        {
            var state = StateMachineClientApplication.GetCurrentState();
            if (!(state is ModuleInPortalSelectedState)
                && !(state is ModuleInProjectSelectedState))
            {
                return false;
            }

            var stateBusiness = StateMachineClientBusiness.GetCurrentState();

            //check if a plant configuration is selected
            if (stateBusiness is DevicesSelectedState)
            {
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

            // The cast gives null for other states, which leads to the early return below.
            var currentState = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            string location;
            // The location string sent with the dialog message is "Portal" or "Project", matching
            // the module state.
            if (currentState is ModuleInPortalSelectedState)
            {
                location = "Portal";
            }
            else if (currentState is ModuleInProjectSelectedState)
            {
                location = "Project";
            }
            else
            {
                return;
            }
            
            //record the statistics
            StatisticsService.RecordAsync(StatisticsEventIds.PrintSendPdf);
            //fire dialog
            var message = new DialogModuleSelectedTechMessage
                (
                this,
                "PrintDialog",
                currentState.AppModule,
                location
                )
            {
                AdditionalInformation = PrintDialogResultTechMessage.Modes.PdfExport
            };
            Logger.Info("OnPdfExportCommandExecute() > DialogModuleSelectedTechMessage: " + message, this);
            // The dialog result handler is subscribed only around this Process call.
            StateMachineClientApplication.Process(message);

            //break the loop in CancelCommand
            Messenger.Unsubscribe<PrintDialogResultTechMessage>(PrintPdfExportDialogResult);
        }

        #endregion
    }
}
