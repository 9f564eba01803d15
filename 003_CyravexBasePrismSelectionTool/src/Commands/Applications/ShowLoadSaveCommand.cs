/*
 * Opens the "SolutionLoadSave" dialog for an open, save or save-as action. The action is taken
 * from the parameter, or from ProjectAction when the parameter is null. CanExecute and Execute
 * resolve the action the same way. Execute records whether the user cancelled. It listens for
 * LoadSaveCancelledTechMessage only while the dialog message is being processed, and a cancel sets
 * IsCancel.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    using System;

    using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
    using Cyravex.Base.Prism.SelectionTool.Messages;
    using Cyravex.Base.SelectionTool.Message;
    using Cyravex.Base.SelectionTool.States;
    using Cyravex.Business.SelectionTool.Model;

    public class ShowLoadSaveCommand : ApplicationCommand
    {
        #region Properties

        /// <summary>
        /// Set only by the cancel handler and only to true; nothing here sets it back.
        /// </summary>
        public bool IsCancel { get; private set; }
        /// <summary>
        /// Fallback action used when no parameter is given.
        /// </summary>
        public ProjectActions? ProjectAction { get; set; }
        /// <summary>
        /// Passed to the dialog as the second entry of its additional information.
        /// </summary>
        public TargetPlattform PreferTargetPlattform { get; set; }

        #endregion

        #region Public Methods

        public override bool CanExecute(object parameter)
        {
            // The fallback makes the bound property and an explicit parameter interchangeable.
            if (parameter == null)
            {
                parameter = ProjectAction;
            }

            // Enum.TryParse accepts names and numbers: "SaveAs" parses, and so does "99", which
            // then hits the default branch; a null parameter and a null ProjectAction end in
            // CommandException.
            if (!Enum.TryParse(parameter?.ToString(), out ProjectActions projectAction))
            {
                throw new CommandException($"Invalid type of project action (VALUE: '{parameter}')");
            }
            switch (projectAction)
            {
                case ProjectActions.Open:
                    return true;

                case ProjectActions.Save:
                case ProjectActions.SaveAs:
                    // Saving is only offered when the solution graph is not empty.
                    return !SolutionGraphHelper.IsEmpty(SolutionGraph);

                default:
                    // Reached by numeric values that parse but match no handled action.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void Execute(object parameter)
        {
            if (parameter == null)
            {
                parameter = ProjectAction;
            }

            if (!Enum.TryParse(parameter?.ToString(), out ProjectActions projectAction))
            {
                throw new CommandException($"Invalid type of project action (VALUE: '{parameter}')");
            }
            var currentStateApp = StateMachineClientApplication.GetCurrentState();
            string usedModuleName = null;
            string usedModuleSimpleName = null;
            // The view name and module come from a project or portal module state; in any other
            // state both stay null.
            if (currentStateApp is ModuleInProjectSelectedState)
            {
                usedModuleSimpleName = "Project";
                usedModuleName = ((ModuleInProjectSelectedState)currentStateApp).AppModule;
            }
            else if (currentStateApp is ModuleInPortalSelectedState)
            {
                usedModuleSimpleName = "Portal";
                usedModuleName = ((ModuleInPortalSelectedState)currentStateApp).AppModule;
            }

            // The dialog reads the action at index 0 and the preferred platform at index 1.
            var solutionLoadSaveWizardDialogMessage = new DialogModuleSelectedTechMessage(
                this,
                "SolutionLoadSave",
                usedModuleName,
                usedModuleSimpleName)
            {
                AdditionalInformation = new object[]
                {
                    projectAction,
                    PreferTargetPlattform,

                }
            };
            // Cancellation is only seen while Process runs synchronously; finally removes the
            // subscription even when processing throws.
            try
            {
                Messenger.Subscribe<LoadSaveCancelledTechMessage>(OnLoadSaveCancelledTechMessage);
                StateMachineClientApplication.Process(solutionLoadSaveWizardDialogMessage);
            }
            finally
            {
                Messenger.Unsubscribe<LoadSaveCancelledTechMessage>(OnLoadSaveCancelledTechMessage);
            }
        }

        #endregion

        #region events

        /// <summary>
        /// A null message is ignored, so only a real cancellation sets IsCancel.
        /// </summary>
        private void OnLoadSaveCancelledTechMessage(LoadSaveCancelledTechMessage message)
        {
            if (message == null)
            {
                return;
            }

            IsCancel = true;
        }

        #endregion
    }
}
