/*
 * Opens the "AboutLicense" dialog in the "Project" view, attached to the current module when a
 * project module is selected.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowAboutLicenseCommand : ApplicationCommand
    {
        #region Public Methods

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var currentState = StateMachineClientApplication.GetCurrentState();
            var currentStateIsProject = currentState as ModuleInProjectSelectedState;

            // Inside a project module, the dialog carries that module's name.
            if (currentStateIsProject != null)
            {
                StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "AboutLicense", currentStateIsProject.AppModule, "Project"));
            }
            else if (currentState is ApplicationLoadedState || currentState is ApplicationWaitingForInputState)
            {
                // In the loaded or waiting-for-input states the dialog has no module; in any other
                // state nothing is opened.
                StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "AboutLicense", null, "Project"));
            }
        }

        #endregion
    }
}
