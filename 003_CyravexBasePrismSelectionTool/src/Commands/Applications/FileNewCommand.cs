/*
 * Starts a new solution and then moves the user on to device family selection. Execute registers a
 * one-shot handler with the business state machine before asking the command context to create the
 * new file. The next BusinessWaitingForInputState runs that handler. The handler selects the
 * solution's default project and publishes a navigation message to the "DeviceFamilySelector"
 * module view model.
 */
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class FileNewCommand : ApplicationCommand
    {
        #region Properties

        /// <summary>
        /// Passed to OnFileNewExecute to say whether a project is created along with the new
        /// solution; the constructor sets it to true.
        /// </summary>
        public bool InclusiveNewProject { get; set; }

        /// <summary>
        /// Resolved on first use and cached; if TryGetInstance yields null, the lookup is repeated
        /// on the next access.
        /// </summary>
        protected INavigationManager NavigationManager => _navigationManager ?? (_navigationManager = ServiceLocator.TryGetInstance<INavigationManager>());

        #endregion

        #region Public Methods

        public FileNewCommand()
        {
            InclusiveNewProject = true;
        }

        public override bool CanExecute(object parameter)
        {
            return CommandContext.OnFileNewCanExecute();
        }

        public override void Execute(object parameter)
        {
            // Subscribing before OnFileNewExecute ensures a waiting state reached during or after
            // the new-file action is seen.
            StateMachineClientBusiness.Subscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByNewProject);
            CommandContext.OnFileNewExecute(parameter?.ToString(), InclusiveNewProject);
        }

        private void OnBusinessWaitingStateByNewProject(BusinessWaitingForInputState state)
        {
            // Unsubscribing first makes the handler run once per Execute, not on every later
            // waiting state.
            StateMachineClientBusiness.Unsubscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByNewProject);

            var project = SolutionGraph.GetDefaultProject();
            if (null != project)
            {
                StateMachineClientBusiness.Process(new ProjectsSelectedMessage(this, project));
            }

            // If the navigation manager or the module view model is unavailable, no navigation
            // message is sent.
            var targetModule = (ModuleViewModelBase)NavigationManager?.GetViewModelForModule("DeviceFamilySelector");
            if (targetModule != null)
            {
                Messenger.Publish(new GoNextTechMessage(this, targetModule, null));
            }
        }

        #endregion

        #region Private fields

        private INavigationManager _navigationManager;

        #endregion
    }
}
