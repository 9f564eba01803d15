/*
 * Adds a new project under an existing target project and returns a transaction context that pairs
 * a created message with a removed message for that same project. ExecuteInternal takes the target
 * from the Target property, or from the execute parameter when Target is null, and picks a name.
 * CreateProject then builds the project, links it under the target in the solution graph, updates
 * the write time of both projects and applies the default editor user from the app settings.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using static Base.SelectionTool.GlobalConstants;
    using Base.SelectionTool.Helper;
    using Base.SelectionTool.Settings;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Text;
    using Transaction;

    /// <summary>
    /// This command creates a new <see cref="Project" /> as child of a given <see cref="Project" /> (Target) 
    /// </summary>
    public class CreateProjectCommand : BusinessCommand
    {
        private const string ProjectCreate = "SGA.ProjectCreate";

        private IAppSettings _appSettings;

        private IAppSettings AppSettings
        {
            // Resolved through the service locator on first read and cached in the field, so later
            // reads reuse that instance.
            get { return _appSettings ?? (_appSettings = ServiceLocator.GetInstance<IAppSettings>()); }
        }

        /// <inheritdoc />
        protected override string CommandActionContext
        {
            get { return "Create.Project"; }
        }

        /// <summary>
        ///  Name of the new project
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// The project to which a child project will be added
        /// </summary>
        public Project Target { get; set; }

        /// <inheritdoc />
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <inheritdoc />
        protected override bool CanExecuteInternal(object parameter)
        {
            // Execution is refused only while the state machine reports its final state; every
            // other state allows it.
            return !(StateMachineClientBusiness.GetCurrentState() is State.FinalState);
        }

        /// <inheritdoc />
        protected override bool CheckExecuteParameter()
        {
            // No property is required up front; a missing target is handled in ExecuteInternal by
            // returning null instead of throwing.
            return true;
        }

        private CommandResult CreateProject(Project target, string name)
        {
            Project newProject = SolutionFactory.CreateProject(name);

            IdentifiableHelper.AddProjects(SolutionGraph, target, new[] {newProject});

            // Both the parent and the newly linked child get their write time updated.
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, target);
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, newProject);

            AppSettingsHelper.SetDefaultEditorUser(AppSettings, newProject);

            return CreateResult(newProject);
        }

        private CommandResult CreateResult(Project project)
        {
            // The removed message is built for the same project as the created message, so the
            // context carries both directions for one project.
            TransactionContext transactionContext =
                new TransactionContext(ProjectCreate,
                                new ProjectCreatedMessage(this, project),
                                new ProjectRemovedMessage(this, project));

            return new CommandResult
                             {
                                 TransactionContext = transactionContext,
                                 DisableRuleEngine = true
                             };
        }

        /// <inheritdoc />
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // With neither Target set nor a Project passed as parameter, there is nothing to add
            // to, so no result is produced.
            if (null == Target && !(parameter is Project))
            {
                return null;
            }

            // Target takes precedence over the parameter when both are given.
            Project target = Target ?? (Project)parameter;
            string name = GetName(target);
            return CreateProject(target, name);
        }

        private string GetName(Project target)
        {
            // A caller-supplied name goes to the helper together with the target and false;
            // without one, a name is built from the text resource key instead.
            if (!string.IsNullOrEmpty(ProjectName))
            {
                return BusinessCommandHelper.CreateIdentifiableName(SolutionGraph, target, ProjectName, false);
            }

            return BusinessCommandHelper.CreateProjectName(TextAppComponent, SolutionGraph, target, "NAVI.SN.12");
        }
    }
}
