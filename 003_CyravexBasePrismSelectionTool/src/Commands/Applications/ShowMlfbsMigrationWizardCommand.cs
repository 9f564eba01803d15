/*
 * Opens the "MigrateMlfbsWizard" dialog, but only while a project module is selected.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowMlfbsMigrationWizardCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var currentState = StateMachineClientApplication.GetCurrentState();

            // States outside these three stop here.
            if (!(currentState is ModuleInProjectSelectedState ||
                  currentState is ApplicationLoadedState ||
                  currentState is ApplicationWaitingForInputState))
            {
                return;
            }

            // Only ModuleInProjectSelectedState sets a view. The loaded and waiting-for-input
            // states pass the first check but end at the empty-view return.
            var currentView = string.Empty;

            if (currentState is ModuleInProjectSelectedState)
            {
                currentView = "Project";
            }

            if (string.IsNullOrEmpty(currentView))
            {
                return;
            }

            // The module name is taken when the state is an ApplicationModuleSelectedState,
            // otherwise null.
            StateMachineClientApplication.Process(
              new DialogModuleSelectedTechMessage(
                this, 
                "MigrateMlfbsWizard", 
                currentState is ApplicationModuleSelectedState ? ((ApplicationModuleSelectedState)currentState).AppModule : null, 
                currentView));
        }
    }
}
