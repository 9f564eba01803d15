/*
 * Drives the result page: it runs the result calculation, keeps the project tree and selected
 * target project current, and turns a successful result into one command that adds the computed
 * devices. StartAndGetCalculationResult builds a fresh calculator over the current model.
 * CreateDevices then sends each result subgraph either to the solution or to the chosen project,
 * together with the connections that no subgraph contains. Refresh rebuilds the project selection
 * before it derives a default project name, because the name is read from SelectedProject. Event
 * handlers are detached and attached again on each refresh.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model.Network;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.ResultCalculation;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public partial class ResultPageViewModel : ResultPageViewModelBase
    {
        #region Fields

        readonly ServiceWrapperBase _serviceWrapper;
        readonly SiriusPlantValueObject _siriusPlantValueObject;
        /// <summary>
        /// Replaced on every call to StartAndGetCalculationResult, so it always holds the most
        /// recent calculation only.
        /// </summary>
        private ResultCalculator _calculator;
       
        #endregion

        #region Constructors

        public ResultPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ServiceWrapperBase serviceWrapper, SiriusPlantValueObject siriusPlantValueObject)
            : base(core, pageModel, "SiriusPlantConfigurator", "/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/")
        {
            #region Validation

            if (core == null)
                throw new ArgumentNullException("core");
            if (pageModel == null)
                throw new ArgumentNullException("pageModel");
            if (serviceWrapper == null)
                throw new ArgumentNullException("serviceWrapper");
            if (siriusPlantValueObject == null)
                throw new ArgumentNullException("siriusPlantValueObject");

            #endregion

            _serviceWrapper = serviceWrapper;
            _siriusPlantValueObject = siriusPlantValueObject;

            // The create command runs the Sirius-specific handler, which sets a fresh project name
            // before calling the base creation logic.
            CreateDevicesCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnSiriusCreateDevicesExecute, OnCanCreateDevicesExecute);
        }

        #endregion

        #region Properties

        public override string Description
        {
            get { return string.Format("SiriusPlantConfigurator.Page.ResultPage.Description"); }
        }

        public override string IconPath
        {
            get { return string.Format("pack://application:,,,{0}icon_stack1_b24.svg", "/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing for an unsuccessful result. Otherwise it builds one
        /// AddConnectedSubGraphsCommand and executes it while the waiting popup is shown.
        /// </summary>
        protected override void CreateDevices(Project project, string newProjectNameId, ConfiguratorResultBase result)
        {
            if (!result.Successful)
                return;

            var core = Core;
            try
            {
                core.StartWaitingPopup("SiriusPlantConfigurator.WaitingPopupTitle", "SiriusPlantConfigurator.WaitingPopupText");

                var solution = _serviceWrapper.GlobalSolutionGraph.GetSolution();
                var logCons = result.ResultGraph.GetIdentifiableAssociations<LogicalConnection>();
                var cons = result.ResultGraph.GetIdentifiableAssociations<Connection>();

                var command = new AddConnectedSubGraphsCommand();
                foreach (var sub in result.SubGraphRoots)
                {
                    // Network subgraphs always go to the solution, which is cast to Project. Any
                    // other subgraph goes into the project the caller passed in.
                    var target = sub is Network ? (Project)solution : project;

                    var subGraphMetaInfo = ResultCalculationHelper.GetSubGraphMetaInfo(sub, result.ResultGraph, target);
                    command.SubGraphMetaInfos.Add(new SubGraphMetaInfo { SubGraph = subGraphMetaInfo, Target = target });
                }
                // Adds both logical and ordinary connections, but only those that no subgraph
                // already holds. This keeps each association from being added twice.
                var rescalculationCons = logCons.OfType<IdentifiableAssociation>().Concat(cons).Where(a => !Exists(command.SubGraphMetaInfos, a));
                command.Connections.AddRange(rescalculationCons);
                // The command must leave the project name unchanged, because the name was already
                // made unique by GetDefaultProjectName.
                command.DoNotAdjustProjectName = true; // Wird vom SelectionTool adjustiert.
                command.NewProjectNameId = newProjectNameId;
                // A parent is set only when a new project is to be created; it is the project that
                // owns the core's current device.
                if (newProjectNameId != null)
                {
                    var device = Core.GetCurrentDevice();
                    var projectParent = _serviceWrapper.GlobalSolutionGraph.GetProject(device);
                    command.NewProjectParent = projectParent;
                }

                command.Execute(null);
            }
            finally
            {
                // The popup is closed in finally, so it also closes when building or executing the
                // command throws.
                core.StopWaitingPopup();
            }
        }

        /// <summary>
        /// Returns true if any subgraph contains the identifiable. An empty list gives false, so
        /// the connection is kept.
        /// </summary>
        private static bool Exists(IList<SubGraphMetaInfo> subGraphMetaInfos, IIdentifiable<string> identifiable)
        {
            return subGraphMetaInfos.Select(s => s.SubGraph).Any(g => g.ExistsIdentifiable(identifiable));
        }

        protected override string GetDefaultProjectName(Project parent, string defaultProjectNameId)
        {
            // The key is resolved to localized text first; that text is the base for the generated
            // name.
            string projectName = Core.TextAppComponent.GetText(defaultProjectNameId);

            // evtl vorhandene Projekt-Namen ermitteln
            IEnumerable<string> allProjectNames = _serviceWrapper.GlobalSolutionGraph.GetIdentifiables<Project>().Select(item => item.Name);

            // Passes the names of every project in the global solution graph and the pattern
            // "{0}_{1}" to the helper, and returns its result unchanged.
            string newProjectName = NameHelper.CreateUniqueName(projectName, "{0}_{1}", allProjectNames, true);
            return newProjectName;
        }

        /// <summary>
        /// Rebuilds the tree with a single root each time the available projects change. The new
        /// view models are fresh instances, so the old selection is matched again through its
        /// underlying Project.
        /// </summary>
        void OnAvailableProjectsChanged()
        {
            ProjectViewModel selected = this.SelectedProject;

            var root = ResultPageViewModelBase.GetRootProjectViewModel(_serviceWrapper.GlobalSolutionGraph);
            ProjectRoots = new ObservableCollection<ProjectViewModel> { root };

            ObservableCollection<ProjectViewModel> allProjects = new ObservableCollection<ProjectViewModel>(root.GetAsFlatList());

            // With no earlier selection, the solution's default project is chosen. If no match is
            // found in either branch, the root becomes the selection.
            if (selected == null)
            {
                var defaultProject = _serviceWrapper.GlobalSolutionGraph.GetDefaultProject();

                var newSelected = allProjects.FirstOrDefault(p => p.Project == defaultProject);
                SelectedProject = newSelected ?? ProjectRoots.FirstOrDefault();
            }
            else
            {
                var newSelected = allProjects.FirstOrDefault(p => p.Project == selected.Project);
                SelectedProject = newSelected ?? ProjectRoots.FirstOrDefault();
            }
            // Both notifications are raised after the selection is set, so bindings see a
            // consistent tree and selection.
            RaisePropertyChanged(() => ProjectRoots);
            RaisePropertyChanged(() => SelectedProject);
        }


        /// <summary>
        /// Sobald Config gewählt wird, legt es direkt mit der Planung los..
        /// </summary>
        public void OnSiriusCreateDevicesExecute()
        {
            // Recomputes the project name before each run, so names taken since the last refresh
            // are not reused. SelectedProject must not be null here.
            NewProjectName = GetDefaultProjectName(SelectedProject.Project, "SiriusPlantConfigurator.RootProjectNameId");
            OnCreateDevicesExecute();
        }

        public override void Refresh()
        {
            base.Refresh();

            // Removes any handlers first, then adds them after the refresh, so repeated refreshes
            // never leave more than one subscription per event.
            Core.ModelChanged -= new System.Action(OnModelChanged);
            Core.AvailableProjectsChanged -= new System.Action(OnAvailableProjectsChanged);
            
            // Must run before the name is derived, because that step reads
            // SelectedProject.Project.
            OnAvailableProjectsChanged();
            
            NewProjectName = GetDefaultProjectName(SelectedProject.Project, "SiriusPlantConfigurator.RootProjectNameId");

            Core.ModelChanged += new System.Action(OnModelChanged);
            Core.AvailableProjectsChanged += new System.Action(OnAvailableProjectsChanged);
        }

        public ResultCalculator StartAndGetCalculationResult()
        {
            // The calculator is built from the service wrapper, the plant value object and the
            // core's current model.
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, _siriusPlantValueObject, Core.Model);

            _calculator.Cancel();
            CalculationFinished = true;
            try
            {
                _calculator.CreateAllDevices();
            }
            catch (Exception exc)
            {
                _serviceWrapper.Logger.Error(exc, this);
                _calculator.ErrorMessages.Add("SiriusPlantConfigurator.CalculationError");
            }
            return _calculator;
        }
        #endregion
    }
}
