/*
 * Opens the project restorer dialog by sending a dialog message to the application state machine.
 * The command is only executable while the auto-save service reports at least one saved document.
 */
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class OpenProjectRestorerCommand : BaseCommand
    {
        public override bool CanExecute(object parameter)
        {
            return ServiceLocation.ServiceLocator.Current.GetInstance<IAutoSaveService>().GetAutoSaveDocuments().Any();
        }

        public override void Execute(object parameter)
        {
            var appState = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            // Only proceeds when the current state is a module-in-project state. The type test
            // also excludes null, so appState is non-null when AppModule is read below.
            if (!(appState is ModuleInProjectSelectedState)) return;

            var message = new DialogModuleSelectedTechMessage(this, "ProjectRestorer", appState.AppModule,
                "Project", null, null);
            Logger.Info("OpenProjectRestorerCommand > DialogModuleSelectedTechMessage: " + message, this);
            StateMachineClientApplication.Process(message);
        }
    }
}
