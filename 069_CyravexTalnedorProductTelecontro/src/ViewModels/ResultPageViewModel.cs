/*
 * Shows the calculated result for the current model and turns it into devices. `StartCalculation`
 * runs a new `ResultCalculator` in the background and takes its result when `Completed` fires.
 * `CancelCalculation` detaches the handler before cancelling. `CreateDevices` builds a single
 * `AddConnectedSubGraphsCommand`: network roots go into the solution, other roots go into the
 * chosen project, and associations not inside any subgraph are added as connections. `Refresh` and
 * `Reset` attach and detach the core's model and project events. The project tree is rebuilt from
 * the global solution graph while the selection is kept where possible.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels
{
    public class ResultPageViewModel : ResultPageViewModelBase
    {
        #region Private fields

        private readonly ServiceWrapper _serviceWrapper;
        /// <summary>
        /// Holds only the latest calculator; each start replaces it, and `CancelCalculation` acts
        /// on this one.
        /// </summary>
        private ResultCalculator _calculator;

        #endregion

        #region Constructors

        public ResultPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
            : base(core, core.GetPage("Result"), "TelecontrolConfigurator", null)
        {
            _serviceWrapper = serviceWrapper;
            CreateDevicesCommand = new DelegateCommand(OnCreateDevicesExecute, OnCanCreateDevicesExecute);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Unsubscribes before cancelling, so a cancelled run never replaces the shown result.
        /// </summary>
        protected override void CancelCalculation()
        {
            // Nothing has started yet, so there is nothing to cancel.
            if (_calculator == null)
                {return;}

            _calculator.Completed -= OnCalculationCompleted;
            _calculator.Cancel();
        }

        /// <summary>
        /// The handler detaches itself, so each calculator delivers its result here at most once.
        /// The page then refreshes with that result.
        /// </summary>
        private void OnCalculationCompleted(object sender, ResultCalculatedEventArgsBase e)
        {
            ((ResultCalculator)sender).Completed -= OnCalculationCompleted;
            Result = e.Result;
            RefreshAfterCalculation();
        }

        /// <summary>
        /// Calculates the result of the current model in the background with a new calculator.
        /// </summary>
        protected override void StartCalculation()
        {
            // Marked unfinished before the new run. The handler is attached before `Start`, so a
            // completion raised during `Start` is still received.
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, Core.Model);
            _calculator.Completed += OnCalculationCompleted;
            _calculator.Start();
        }

        protected override void CreateDevices(Project project, string newProjectNameId, ConfiguratorResultBase result)
        {
            // An unsuccessful result creates no devices and shows no waiting popup.
            if (!result.Successful)
                {return;}

            var core = Core;
            // The `finally` block closes the waiting popup even if building or running the command
            // throws.
            try
            {
                core.StartWaitingPopup("TelecontrolConfigurator.WaitingPopup.Title", "TelecontrolConfigurator.WaitingPopup.Text");

                var solution = _serviceWrapper.GlobalSolutionGraph.GetSolution();
                var logicalConnections = result.ResultGraph.GetIdentifiableAssociations<LogicalConnection>();
                var connections = result.ResultGraph.GetIdentifiableAssociations<Connection>();

                var command = new AddConnectedSubGraphsCommand();

                foreach (var identifiable in result.SubGraphRoots)
                {
                    // Network roots are placed in the global solution (used as a `Project`); every
                    // other root goes into the project passed in.
                    var target = identifiable is Network ? (Project)solution : project;
                    var subGraph = ResultCalculationHelper.GetSubGraphMetaInfo(identifiable, result.ResultGraph, target);

                    command.SubGraphMetaInfos.Add(new SubGraphMetaInfo {SubGraph = subGraph, Target = target});
                }

                // Merges logical and physical connections and keeps only those no subgraph already
                // contains. For example, a connection inside a device's subgraph is skipped, while
                // one joining two separate subgraphs is added here.
                var remainingConnections = logicalConnections.OfType<IdentifiableAssociation>().Concat(connections)
                    .Where(a => !Exists(command.SubGraphMetaInfos, a));
                command.Connections.AddRange(remainingConnections);

                command.DoNotAdjustProjectName = true;

                command.NewProjectNameId = newProjectNameId;
                // A parent is resolved only when a new project is requested. It is the project
                // that contains the current device.
                if (newProjectNameId != null)
                {
                    var device = Core.GetCurrentDevice();
                    var parent = _serviceWrapper.GlobalSolutionGraph.GetProject(device);

                    command.NewProjectParent = parent;
                }

                command.Execute(null);
            }
            finally
            {
                core.StopWaitingPopup();
            }
        }

        /// <summary>
        /// True when any subgraph contains the association; an empty list gives false.
        /// </summary>
        private static bool Exists(IList<SubGraphMetaInfo> subGraphMetaInfos, IIdentifiable<string> identifiable)
        {
            return subGraphMetaInfos.Select(s => s.SubGraph).Any(g => g.ExistsIdentifiable(identifiable));
        }

        protected override string GetDefaultProjectName(Project parent, string defaultProjectNameId)
        {
            return BusinessCommandHelper.CreateProjectName(Core.TextAppComponent, _serviceWrapper.GlobalSolutionGraph, parent, defaultProjectNameId);
        }

        /// <summary>
        /// Rebuilds the tree as a single root and re-selects the project that was selected before,
        /// matched by `Project`. With no earlier selection it picks the solution's default project.
        /// Either way it falls back to the root when no match is found.
        /// </summary>
        private void OnAvailableProjectsChanged()
        {
            var selected = SelectedProject;
            var projectViewModel = GetRootProjectViewModel(_serviceWrapper.GlobalSolutionGraph);
            ProjectRoots = new ObservableCollection<ProjectViewModel> {projectViewModel};

            var projects = new ObservableCollection<ProjectViewModel>(projectViewModel.GetAsFlatList());

            if (selected == null)
            {
                var defaultProject = _serviceWrapper.GlobalSolutionGraph.GetDefaultProject();
                var project = projects.FirstOrDefault(p => p.Project == defaultProject);
                SelectedProject = project ?? ProjectRoots.FirstOrDefault();
            }
            else
            {
                var project = projects.FirstOrDefault(p => p.Project == selected.Project);
                SelectedProject = project ?? ProjectRoots.FirstOrDefault();
            }

            RaisePropertyChanged(() => ProjectRoots);
            RaisePropertyChanged(() => SelectedProject);
        }

        /// <summary>
        /// Detaching before attaching stops repeated refreshes from stacking handlers. The project
        /// list is rebuilt directly first, and it always holds at least the root, so
        /// `SelectedProject` is set when the name is derived.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Core.ModelChanged -= OnModelChanged;
            Core.AvailableProjectsChanged -= OnAvailableProjectsChanged;
            OnAvailableProjectsChanged();
            NewProjectName = GetDefaultProjectName(SelectedProject.Project, "TelecontrolConfigurator.RootProjectNameId");
            Core.ModelChanged += OnModelChanged;
            Core.AvailableProjectsChanged += OnAvailableProjectsChanged;
        }

        /// <summary>
        /// Handlers are detached and any running calculation cancelled before the base reset, so no
        /// late event reaches a reset page.
        /// </summary>
        public override void Reset()
        {
            Core.ModelChanged -= OnModelChanged;
            Core.AvailableProjectsChanged -= OnAvailableProjectsChanged;
            CancelCalculation();
            ResetPreviewArticles();
            base.Reset();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Works synchronously: it creates a calculator without starting it or attaching
        /// `Completed`, calls `Cancel` on it, and returns `CreateAllDevices` directly.
        /// </summary>
        public ConfiguratorResultBase StartAndGetCalculationResult()
        {
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, Core.Model);
            _calculator.Cancel();
            CalculationFinished = true;

            return _calculator.CreateAllDevices();
        }

        #endregion
    }
}
