/*
 * Drives the device import dialog, which picks parts of an imported solution graph and adds them
 * to the current one. On construction it builds a ProjectViewModel tree over the imported solution
 * with everything selected. Import walks that tree and queues one subgraph for each fully selected
 * project and each selected device on an ImportDevicesCommand. It executes the command, records
 * per-device-type counts with the statistics service, and raises CloseSignal. Cancel and Close
 * only raise CloseSignal. Every queued subgraph targets the first Project in the current selection
 * state, or the current solution when there is none.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.DevelopmentGuidelines.Design;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Design;
using JetBrains.Annotations;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Graph;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport.ViewModel
{
    [ModuleViewModelDesign("DeviceImportModule")]
    [UsedImplicitly]
    public class MasterViewModel : ModuleViewModelBase
    {
        /// <summary>
        /// The property name is exposed as a constant, so listeners can match PropertyChanged
        /// notifications for the close request.
        /// </summary>
        internal const string CloseSignalChanged = nameof(CloseSignal);

        public const string ApplikationModuleName = "DeviceImportModule";

        private readonly ISolutionGraph _currentSolutionGraph;

        private readonly ISolutionGraph _importedSolutionGraph;

        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

        private readonly IStatisticsService _statisticsService;

        private AddSubGraphsCommand _importDevicesCommand;

        private bool _closeSignal;

        private GraphFactory _graphFactory;

        private ProjectViewModel _solution;

        private SolutionGraphFactory _solutionGraphFactory;

        private Identifiable _target;

        public MasterViewModel
        (
            ISolutionGraph currentSolutionGraph,
            ISolutionGraph importedSolutionGraph,
            IStateMachineClientBusiness stateMachineClientBusiness,
            IStatisticsService statisticsService
        ) : base(ApplikationModuleName)
        {
            _currentSolutionGraph = currentSolutionGraph;
            _importedSolutionGraph = importedSolutionGraph;
            _stateMachineClientBusiness = stateMachineClientBusiness;
            _statisticsService = statisticsService;

            // ImportCommand must exist before DefineProjectsStructure, whose root PropertyChanged
            // handler calls RaiseCanExecuteChanged on it.
            ImportCommand = new DelegateCommand(OnImportCommandExecute, OnImportCommandCanExecute);
            CancelCommand = new DelegateCommand(OnCancelCommandExecute, OnCancelCommandCanExecute);
            DefineProjectsStructure();
            OnButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute);
        }

        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// The setter raises on every assignment, even when the value does not change, so each
        /// close request is reported.
        /// </summary>
        public bool CloseSignal
        {
            get { return _closeSignal; }
            set
            {
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        public DelegateCommand ImportCommand { get; private set; }

        public DelegateCommand OnButtonCloseCommand { get; set; }

        public ProjectViewModel Solution
        {
            get { return _solution; }
            set
            {
                if (Equals(value, _solution))
                {
                    return;
                }
                _solution = value;
                RaisePropertyChanged(() => Solution);
            }
        }

        private void AddSubGraphs()
        {
            // New factories and a new command are created on each run, so subgraph infos from an
            // earlier import are not carried over.
            _graphFactory = new GraphFactory();
            _solutionGraphFactory = new SolutionGraphFactory();
            _importDevicesCommand = new ImportDevicesCommand();
            // The target is resolved once and shared by every subgraph of this import.
            _target = GetTarget();
            FillSubGraphsRecursive(Solution);
            _importDevicesCommand.Execute(null);
            // When nothing was queued, no statistics are recorded; the command has still been
            // executed.
            if (!_importDevicesCommand.SubGraphMetaInfos.Any())
            {
                return;
            }
            // Counts devices across all queued subgraphs, grouped by DeviceTypeId; two devices of
            // type "A" and one of type "B" give {"A":"2","B":"1"}.
            Dictionary<string, string> deviceInformation = _importDevicesCommand.SubGraphMetaInfos
                .Select(info => info.SubGraph)
                .SelectMany(subGraph => subGraph.GetIdentifiables<Device>())
                .GroupBy(device => device.DeviceTypeId)
                .ToDictionary(grouping => grouping.Key, grouping => grouping.Count().ToString());
            _statisticsService.RecordAsync(StatisticsEventIds.ImportDevicesNumber, deviceInformation);
        }

        private void DefineProjectsStructure()
        {
            Solution solution = _importedSolutionGraph.GetSolution();
            ProjectViewModel solutionViewModel = new ProjectViewModel(_importedSolutionGraph, solution);
            // Refresh builds the whole tree, and setting IsSelected to true then selects every
            // node beneath the root.
            solutionViewModel.Refresh();
            solutionViewModel.IsSelected = true;
            Solution = solutionViewModel;
            // The handler is attached only after setup, so the initial selection does not trigger
            // it.
            Solution.PropertyChanged += OnSolutionPropertyChanged;
        }

        public override void Dispose()
        {
            base.Dispose();
            Reset();
        }

        /// <summary>
        /// Skips unselected children. A fully selected project or a selected device becomes one
        /// subgraph. A partly selected project is descended into, so only its selected parts are
        /// taken; for a project with device D1 selected and D2 not, only D1 is queued.
        /// </summary>
        private void FillSubGraphsRecursive(ProjectViewModel parent)
        {
            foreach (BaseViewModel viewModel in parent.Children)
            {
                if (viewModel.IsSelected == false)
                {
                    continue;
                }
                if (viewModel as ProjectViewModel != null && viewModel.IsFullSelected() || viewModel is DeviceViewModel)
                {
                    // The nodes reachable through outgoing edges from the item in the imported
                    // graph are copied into a fresh graph. That copy goes through the prototype
                    // step and is repaired by CloneGraphHelper before it is queued with the shared
                    // target.
                    IGraph subGraph = _solutionGraphFactory.CreateGraph();
                    subGraph = _graphFactory.CreateSubGraphFromOutgoingEdges(_importedSolutionGraph as IGraph,
                        subGraph, viewModel.Item);
                    subGraph = _solutionGraphFactory.CreateGraphFromPrototype(subGraph, false);
                    CloneGraphHelper.RepairGraphAfterClone(subGraph as ISolutionGraph);
                    var info = new SubGraphMetaInfo {SubGraph = subGraph as ISolutionGraph, Target = _target};
                    _importDevicesCommand.SubGraphMetaInfos.Add(info);
                }
                else
                {
                    FillSubGraphsRecursive(viewModel as ProjectViewModel);
                }
            }
        }

        private Identifiable GetDefaultTarget()
        {
            return _currentSolutionGraph.GetSolution();
        }

        private Identifiable GetTarget()
        {
            // Without a SelectionState, or without a Project among its selected objects, the
            // import falls back to the current solution.
            SelectionState selectionState = _stateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (selectionState == null)
            {
                return GetDefaultTarget();
            }
            var project = selectionState.SelectedObjects.FirstOrDefault(obj => obj is Project);
            if (project != null)
            {
                return project as Project;
            }
            return GetDefaultTarget();
        }

        private void OnButtonCloseCommandExecute()
        {
            CloseSignal = true;
        }

        private bool OnCancelCommandCanExecute()
        {
            return true;
        }

        private void OnCancelCommandExecute()
        {
            CloseSignal = true;
        }

        private bool OnImportCommandCanExecute()
        {
            // Import is enabled while the root reports selected, which holds as long as any node
            // in the tree is selected.
            return Solution.IsSelected;
        }

        private void OnImportCommandExecute()
        {
            AddSubGraphs();
            CloseSignal = true;
        }

        private void OnSolutionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any root property change re-checks whether Import can run; the root raises
            // IsSelected when its children's selection changes.
            ImportCommand.RaiseCanExecuteChanged();
        }
    }
}
