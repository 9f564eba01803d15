/*
 * Opens the "DeviceCreationWizardDialogFrame" dialog for a project. The project comes from the
 * parameter or from the Project property.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowAssistentCommand : ApplicationCommand
    {
        public Project Project { get; set; }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Without a project from either source there is nothing to open the wizard for.
            if (null == Project && !(parameter is Project))
            {
                return;
            }

            // A Project parameter overwrites the property, and the value is kept for later
            // executions.
            if (parameter is Project)
            {
                Project = parameter as Project;
            }

            var currentState = StateMachineClientApplication.GetCurrentState();
            var currentStateIsProject = currentState as ModuleInProjectSelectedState;

            // In a project module, the wizard is tied to that module.
            if (currentStateIsProject != null)
            {
                StateMachineClientApplication.Process(
                    new DialogModuleSelectedTechMessage(
                    this,
                    "DeviceCreationWizardDialogFrame",
                    currentStateIsProject.AppModule,
                    "Project",
                    Project));
            }

            // The loaded and waiting-for-input states send the same wizard without a module; this
            // is a separate check, not an else branch.
            if (currentState is ApplicationLoadedState || currentState is ApplicationWaitingForInputState)
            {
                StateMachineClientApplication.Process(
                    new DialogModuleSelectedTechMessage(
                    this,
                    "DeviceCreationWizardDialogFrame",
                    null,
                    "Project",
                    Project));
            }
        }
    }
}
