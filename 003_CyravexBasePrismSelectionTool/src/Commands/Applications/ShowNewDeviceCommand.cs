/*
 * Opens the new-device dialog for a project, with PreSelection passed along as additional
 * information. In project-like states it sends a project dialog message that carries the project.
 * In a portal module it sends a portal message that carries only the preselection.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowNewDeviceCommand : ApplicationCommand
    {
        #region Properties

        /// <summary>
        /// Passed to either dialog message as AdditionalInformation.
        /// </summary>
        public string PreSelection { get; set; }
        public Project Project { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Requires a solution and one of six application states.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            var solution = SolutionGraph.GetSolution();

            if (null == solution)
            {
                return false;
            }

            var currentState = StateMachineClientApplication.GetCurrentState();

            // The portal wizard and dialog states enable the command, but Execute sends nothing in
            // them.
            return currentState is ModuleInProjectSelectedState ||
                   currentState is ApplicationLoadedState ||
                   currentState is ApplicationWaitingForInputState ||
                   currentState is ModuleInPortalSelectedState ||
                   currentState is ModuleInPortalWizardSelectedState ||
                   currentState is ModuleInDialogSelectedState;
        }

        public override void Execute(object parameter)
        {
            // Without a project from the property or the parameter, nothing is opened, even in the
            // portal branch.
            if (null == Project && !(parameter is Project))
            {
                return;
            }

            // A Project parameter replaces the property and stays set for later calls.
            if (parameter is Project)
            {
                Project = (Project)parameter;
            }

            var currentState = StateMachineClientApplication.GetCurrentState();

            if (currentState is ModuleInProjectSelectedState || currentState is ApplicationLoadedState || currentState is ApplicationWaitingForInputState)
            {
                // Null in the loaded and waiting-for-input states, so the dialog there has no
                // module.
                var currentStateIsProject = currentState as ModuleInProjectSelectedState;

                var messageToBusiness = new DialogModuleSelectedTechMessage(
                  this,
                  "NewDevice",
                  currentStateIsProject?.AppModule,
                  "Project",
                  Project)
                {
                    AdditionalInformation = PreSelection
                };

                StateMachineClientApplication.Process(messageToBusiness);
            }
            else if (currentState is ModuleInPortalSelectedState)
            {
                // The portal variant carries only the preselection, not the project.
                var messageToBusiness = new PortalModuleSelectedTechMessage(this, "NewDevice")
                {
                    AdditionalInformation = PreSelection
                };

                StateMachineClientApplication.Process(messageToBusiness);
            }
        }

        #endregion
    }
}
