/*
 * Opens the "Feedback" dialog in the "Project" view, attached to the current module when a project
 * module is selected.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowFeedbackCommand : ApplicationCommand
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

            // In a project module the dialog gets that module; in the loaded or waiting-for-input
            // states it gets none; in other states nothing happens.
            if (currentStateIsProject != null)
            {
                StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "Feedback", currentStateIsProject.AppModule, "Project"));
            }
            else if (currentState is ApplicationLoadedState || currentState is ApplicationWaitingForInputState)
            {
                StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "Feedback", null, "Project"));
            }
        }

        #endregion
    }
}
