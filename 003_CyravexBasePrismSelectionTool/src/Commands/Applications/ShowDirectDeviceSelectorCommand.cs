/*
 * Opens the "DirectDeviceCreator" dialog in the "Project" view for a project. The project comes
 * from the parameter or from the Project property. In a project module the dialog is tied to that
 * module, in the loaded or waiting-for-input states it has none, and in other states nothing is
 * sent.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    /// <summary>
    ///   Shows the dialog that allows to create direct selected devices.
    /// </summary>
    public class ShowDirectDeviceSelectorCommand : ApplicationCommand
    {
        #region Properties

        /// <summary>
        /// Target project for the dialog; a Project passed as the parameter replaces it.
        /// </summary>
        public Project Project { get; set; }

        #endregion

        #region Public Methods

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Returns early when neither the property nor the parameter supplies a project.
            if (null == Project && !(parameter is Project))
            {
                return;
            }

            // The parameter wins over an earlier value, and the assignment persists on the command
            // instance.
            if (parameter is Project)
            {
                Project = parameter as Project;
            }

            var currentState = StateMachineClientApplication.GetCurrentState();
            var currentStateIsProject = currentState as ModuleInProjectSelectedState;

            // The project module's name is passed so the dialog is associated with the module that
            // is currently shown.
            if (currentStateIsProject != null)
            {
                StateMachineClientApplication.Process(
                      new DialogModuleSelectedTechMessage(
                        this,
                        "DirectDeviceCreator",
                        currentStateIsProject.AppModule,
                        "Project",
                        Project));

            }
            else if (currentState is ApplicationLoadedState || currentState is ApplicationWaitingForInputState)
            {
                // Here the module is null because no project module is selected.
                StateMachineClientApplication.Process(
                      new DialogModuleSelectedTechMessage(
                        this,
                        "DirectDeviceCreator",
                        null,
                        "Project",
                        Project));
            }
        }

        #endregion
    }
}
