/*
 * Drives the result page: it recalculates the configuration with a new ResultCalculator, shows the
 * result, and on request copies the calculated graph into the global solution graph.
 * StartCalculation subscribes OnCalculationCompleted before starting, and both that handler and
 * CancelCalculation detach it, so only the latest calculator is listened to. Refresh rebuilds the
 * project tree and default project name and subscribes to the core's model and project events;
 * Reset detaches them again. CreateDevices runs one AddConnectedSubGraphsCommand that adds network
 * roots to the solution, other roots to the chosen project, and remaining associations as
 * connections.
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
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    public class ResultPageViewModel : ResultPageViewModelBase
    {
        #region Felder

        public readonly ServiceWrapper ServiceWrapper;
        /// <summary>
        /// Calculator of the most recently started run; replaced on each start and used by
        /// CancelCalculation.
        /// </summary>
        private ResultCalculator _calculator;

        #endregion

        #region Konstruktoren

        public ResultPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
            : base(core, core.GetPage("Result"), "RemoteNetworksConfigurator", null)
        {
            ServiceWrapper = serviceWrapper;
            CreateDevicesCommand = new DelegateCommand(OnCreateDevicesExecute, OnCanCreateDevicesExecute);
        }

        #endregion

        /// <summary>
        /// Keeps the page enabled even while it is not visible.
        /// </summary>
        public override bool DisableIfInvisible
        {
            get { return false; }
        }

        /// <summary>
        /// Does nothing for an unsuccessful result. The waiting popup is closed in finally, so it
        /// also disappears when building or executing the command throws.
        /// </summary>
        protected override void CreateDevices(Project project, string newProjectNameId, ConfiguratorResultBase result)
        {
            if (!result.Successful)
                return;

            var core = Core;

            try
            {
                core.StartWaitingPopup("RemoteNetworksConfigurator.WaitingPopup.Title", "RemoteNetworksConfigurator.WaitingPopup.Text");

                var solution = ServiceWrapper.GlobalSolutionGraph.GetSolution();
                var networks = result.ResultGraph.GetIdentifiableAssociations<LogicalConnection>();
                var connections = result.ResultGraph.GetIdentifiableAssociations<Connection>();


                var addSubGraphs = new AddConnectedSubGraphsCommand();
                foreach (Identifiable root in result.SubGraphRoots)
                {
                    // Network roots go to the solution as a whole, and every other root goes to
                    // the target project. Example: a Network root and a device root give two meta
                    // infos, one targeting the solution and one the project.
                    var target = root is Network ? solution : project;
                    var subGraph = ResultCalculationHelper.GetSubGraphMetaInfo(root, result.ResultGraph, target);

                    addSubGraphs.SubGraphMetaInfos.Add(new SubGraphMetaInfo {SubGraph = subGraph, Target = target});
                }

                // Associations already contained in any collected sub graph are filtered out, so
                // each is added only once, either inside a sub graph or as a separate connection.
                var allIdAssociations = networks.OfType<IdentifiableAssociation>().Concat(connections).Where(
                    a => !Exists(addSubGraphs.SubGraphMetaInfos, a));
                addSubGraphs.Connections.AddRange(allIdAssociations);

                addSubGraphs.DoNotAdjustProjectName = true;
                addSubGraphs.NewProjectNameId = newProjectNameId;

                // When a new project name is given, its parent is set to the project that holds
                // the core's current device.
                if (newProjectNameId != null)
                {
                    Device currentDevice = core.GetCurrentDevice();
                    Project deviceSolution = ServiceWrapper.GlobalSolutionGraph.GetProject(currentDevice);
                    addSubGraphs.NewProjectParent = deviceSolution;
                }

                addSubGraphs.Execute(null);
            }
            finally
            {
                core.StopWaitingPopup();
            }
        }

        /// <summary>
        /// True when any collected sub graph already contains the given association; an empty list
        /// gives false.
        /// </summary>
        private static bool Exists(IList<SubGraphMetaInfo> subGraphMetaInfos, IIdentifiable<string> identifiable)
        {
            return subGraphMetaInfos.Select(s => s.SubGraph).Any(g => g.ExistsIdentifiable(identifiable));
        }

        protected override string GetDefaultProjectName(Project parent, string defaultProjectNameId)
        {
            return BusinessCommandHelper.CreateProjectName(Core.TextAppComponent, ServiceWrapper.GlobalSolutionGraph,
                                                           parent, defaultProjectNameId);
        }

        /// <summary>
        /// Rebuilds the single-root project tree from the global solution graph and restores the
        /// selection by matching the underlying Project. Example: if the selected project was
        /// removed, no match is found and the root is selected. With nothing selected before, the
        /// graph's default project is chosen, falling back to the root. Change notifications are
        /// raised for both properties because they are replaced wholesale.
        /// </summary>
        private void OnAvailableProjectsChanged()
        {
            ProjectViewModel selected = SelectedProject;
            ProjectViewModel root = GetRootProjectViewModel(ServiceWrapper.GlobalSolutionGraph);
            ProjectRoots = new ObservableCollection<ProjectViewModel> { root };
            var allFlat = new ObservableCollection<ProjectViewModel>(root.GetAsFlatList());

            if (selected == null)
            {
                Project defaultProject = ServiceWrapper.GlobalSolutionGraph.GetDefaultProject();
                ProjectViewModel selectDefault = allFlat.FirstOrDefault(p => p.Project == defaultProject);
                SelectedProject = selectDefault ?? ProjectRoots.FirstOrDefault();
            }
            else
            {
                ProjectViewModel reSelect = allFlat.FirstOrDefault(p => p.Project == selected.Project);
                SelectedProject = reSelect ?? ProjectRoots.FirstOrDefault();
            }

            RaisePropertyChanged(() => ProjectRoots);
            RaisePropertyChanged(() => SelectedProject);
        }

        #region Methoden

        /// <summary>
        /// Unsubscribes before cancelling, so a cancelled run never replaces the shown result.
        /// </summary>
        protected override void CancelCalculation()
        {
            if (_calculator == null)
                return;

            _calculator.Completed -= OnCalculationCompleted;
            _calculator.Cancel();
        }

        /// <summary>
        /// Detaches itself so a finished calculator keeps no reference to this view model, then
        /// stores the result and refreshes the page.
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
            CalculationFinished = false;
            _calculator = new ResultCalculator(ServiceWrapper, Core.Model);
            _calculator.Completed += OnCalculationCompleted;
            _calculator.Start();
        }

        /// <summary>
        /// Handlers are removed before being added, so repeated calls leave each subscribed once.
        /// OnAvailableProjectsChanged runs first because it sets SelectedProject (the root at
        /// worst), which the default project name needs.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Core.ModelChanged -= OnModelChanged;
            Core.AvailableProjectsChanged -= OnAvailableProjectsChanged;
            OnAvailableProjectsChanged();
            NewProjectName = GetDefaultProjectName(SelectedProject.Project, "RemoteNetworksConfigurator.ProjectNameId");
            Core.ModelChanged += OnModelChanged;
            Core.AvailableProjectsChanged += OnAvailableProjectsChanged;
        }


        /// <summary>
        /// Leaves the core's events detached until the next Refresh.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            Core.ModelChanged -= OnModelChanged;
            Core.AvailableProjectsChanged -= OnAvailableProjectsChanged;
        }

        /// <summary>
        /// Runs the calculation synchronously on the calling thread and returns its result
        /// directly. No Completed handler is attached, so Result and RefreshAfterCalculation are
        /// not touched here. CalculationFinished is already true when the result is returned.
        /// </summary>
        public ConfiguratorResultBase StartAndGetCalculationResult()
        {
            CalculationFinished = false;
            _calculator = new ResultCalculator(ServiceWrapper, Core.Model);
            _calculator.Cancel();
            CalculationFinished = true;
            return _calculator.CreateAllDevices();
        }

        #endregion
    }
}
