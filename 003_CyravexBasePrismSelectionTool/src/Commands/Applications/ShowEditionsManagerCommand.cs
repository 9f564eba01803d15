/*
 * Opens the "EditionsManager" dialog in the "Project" view. The command is only enabled when the
 * commercial service's catalog mode is not "CA01" and the editions service allows changing the
 * edition.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowEditionsManagerCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            // Both services are resolved on every CanExecute call.
            var commercialService = ServiceLocator.GetInstance<ICommercialService>();
            var editionsService = ServiceLocator.GetInstance<IEditionsService>();
            // The catalog mode is compared first, so CanChangeEdition is only read when the mode
            // differs from "CA01".
            return commercialService.GetCatalogMode() != "CA01" && editionsService.CanChangeEdition;
        }

        public override void Execute(object parameter)
        {
            // Outside an ApplicationModuleSelectedState the dialog is opened with a null module.
            var appState = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            var currentModule = appState?.AppModule;

            StateMachineClientApplication.Process(
              new DialogModuleSelectedTechMessage(
                this,
                "EditionsManager",
                currentModule,
                "Project",
                null));
        }
    }
}
