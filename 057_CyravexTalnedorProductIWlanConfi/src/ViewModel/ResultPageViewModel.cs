/*
 * Calculates an IWLAN configuration result, shows it with prices and turns it into devices in the
 * project tree. A ResultCalculator is started on the core model, and its Completed event puts its
 * outcome into Result. PreviewArticles builds prices from that result. CreateDevices packs a
 * successful result into one AddConnectedSubGraphsCommand that adds the subgraphs, and the
 * connections no subgraph holds, to either the chosen project or the global solution. The project
 * tree is rebuilt from the global solution graph whenever the available projects change. The
 * _calculator field is shared by the start, cancel and completion methods, so each of them acts on
 * the most recently started calculator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Properties;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.View;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    public class ResultPageViewModel : ResultPageViewModelBase
    {
        private readonly ServiceWrapper _serviceWrapper;
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// Replaced on every start, whether internal or external; CancelCalculation and
        /// OnCalculationCompleted detach through this field, not through the event sender.
        /// </summary>
        private ResultCalculator _calculator;

        public ResultPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper,
                                   ISolutionGraph solutionGraph) : base(core,
                                                                        core.GetPage(
                                                                            "ResultPage"),
                                                                        "IwlanSystemConfigurator", null)
        {
            _serviceWrapper = serviceWrapper;
            _solutionGraph = solutionGraph;
            CreateDevicesCommand = new DelegateCommand(OnCreateDevicesExecute, OnCanCreateDevicesExecute);
            // Refresh detaches OnModelChanged and then attaches it again, so this subscription
            // remains the only one.
            Core.ModelChanged += OnModelChanged;
            this.Core.AvailableProjectsChanged += OnAvailableProjectsChanged;
        }

        /// <summary>
        /// Built again on every read. Each preview device gives one price entry per article, in
        /// device order and then article order, carrying over the article's count. With no preview
        /// devices the collection is empty.
        /// </summary>
        public override ObservableCollection<PriceViewModel> PreviewArticles
        {
            get
            {
                var previews = new List<IwlanPriceViewModel>();
                foreach(var previewDevice in Result.PreviewDevices)
                {
                    var previewViewModels = previewDevice.Articles.Select(
                        article =>
                        new IwlanPriceViewModel(Core, article.Mlfb, article.Count, previewDevice));
                    previews.AddRange(previewViewModels);
                }
                return new ObservableCollection<PriceViewModel>(previews);
            }
        }

        protected override void CreateDevices(Project project, string newProjectNameId,
                                              ConfiguratorResultBase result)
        {
            // An unsuccessful result creates nothing and never opens the waiting popup.
            if (!result.Successful)
            {
                return;
            }

            IUserSelectionConfiguratorCore core = Core;
            // The finally block closes the waiting popup even if reading the graphs or running the
            // command throws.
            try
            {
                core.StartWaitingPopup("IwlanConfigurator.WaitingPopup.Title",
                                       "IwlanConfigurator.WaitingPopup.Text");
                //Hier muss das "globale" solutionGraph-Objekt verwendet werden:
                Solution solution = _serviceWrapper.GlobalSolutionGraph.GetSolution();


                //Die für das Ergebnis freigeschalteten Verschaltungen könnten auch an dem Switch hängen, dessen
                //Verdrahtung modifiziert wurde. In diesem Fall befindet er sich auch wieder im berechneten Ergebnis
                //Deswegen diese Verbindungen additional hinzufügen.
                IEnumerable<LogicalConnection> connections = result.ResultGraph.GetIdentifiableAssociations<LogicalConnection>();
                // Logical and topology connections are collected separately and merged below into
                // one list of associations.
                IEnumerable<Connection> topologyConnections = result.ResultGraph.GetIdentifiableAssociations<Connection>();

                var subGraphCommand = new AddConnectedSubGraphsCommand();
                foreach(var subGraphRoot in result.SubGraphRoots)
                {
                    var identifiable = subGraphRoot as Cyravex.Business.SelectionTool.Model.Network.Network;
                    // A root that is a Network is added to the global solution. Any other root,
                    // such as a device, goes into the project passed in.
                    Project addTo = identifiable == null ? project : solution;

                    ISolutionGraph graph = ResultCalculationHelper.GetSubGraphMetaInfo(subGraphRoot,
                                                                                       result.ResultGraph,
                                                                                       addTo);

                    subGraphCommand.SubGraphMetaInfos.Add(
                        new SubGraphMetaInfo
                            {
                                SubGraph = graph,
                                Target = addTo
                            });
                }

                // Connections that any subgraph already holds are filtered out, so the command's
                // Connections list carries only the ones outside every subgraph.
                IEnumerable<IdentifiableAssociation> networkConnections =
                    connections.OfType<IdentifiableAssociation>().Concat(topologyConnections).Where(
                        a => !Exists(subGraphCommand.SubGraphMetaInfos, a));
                subGraphCommand.Connections.AddRange(networkConnections);

                subGraphCommand.DoNotAdjustProjectName = true;
                subGraphCommand.NewProjectNameId = newProjectNameId;
                // A parent project is needed only when a new project is to be created. It is the
                // project that holds the current device in the global graph.
                if(newProjectNameId != null)
                {
                    Device id = core.GetCurrentDevice();
                    Project parent = _serviceWrapper.GlobalSolutionGraph.GetProject(id);
                    subGraphCommand.NewProjectParent = parent;
                }
                // A single command execution adds all subgraphs and remaining connections
                // together.
                subGraphCommand.Execute(null);
            } finally
            {
                core.StopWaitingPopup();
            }
        }

        /// <summary>
        /// True as soon as any subgraph contains the identifiable. An empty list gives false, so
        /// the connection is kept.
        /// </summary>
        private static bool Exists(IEnumerable<SubGraphMetaInfo> subGraphMetaInfos, IIdentifiable<string> identifiable)
        {
            return subGraphMetaInfos.Select(s => s.SubGraph).Any(g => g.ExistsIdentifiable(identifiable));
        }

        /// <summary>
        /// Both parameters are ignored. The name comes from the global solution graph, a fixed name
        /// id and the text component.
        /// </summary>
        protected override string GetDefaultProjectName(Project parent, string defaultProjectNameId)
        {
            return ModelHelper.CreateDefaultProjectName(_serviceWrapper.GlobalSolutionGraph, _serviceWrapper.GlobalSolutionGraph.GetSolution(), "IwlanSystemConfigurator.ProjectNameId", _serviceWrapper.TextAppComponent);
        }


        private void OnAvailableProjectsChanged()
        {
            // The current selection is kept before the tree is rebuilt, so that it can be matched
            // again among the new view models.
            ProjectViewModel selected = this.SelectedProject;
            ProjectViewModel rootComposition = GetRootProjectViewModel(_serviceWrapper.GlobalSolutionGraph);

            ProjectRoots = new ObservableCollection<ProjectViewModel>
                                {
                                    rootComposition
                                };
            var projects = new ObservableCollection<ProjectViewModel>(rootComposition.GetAsFlatList());

            if(selected == null)
            {
                Project defaultProject =
                    SolutionHelper.GetDefaultProject(_serviceWrapper.GlobalSolutionGraph);

                // Matching uses the Project reference, because the view models are new instances.
                // If the default project is not found in the flat list, the first root is
                // selected.
                ProjectViewModel match = projects.FirstOrDefault(p => p.Project == defaultProject);
                SelectedProject = match ?? ProjectRoots.FirstOrDefault();
            } else
            {
                // If the previously selected project still exists, its new view model is selected.
                // Otherwise the selection falls back to the first root.
                ProjectViewModel match = projects.FirstOrDefault(p => p.Project == selected.Project);
                SelectedProject = match ?? ProjectRoots.FirstOrDefault();
            }

            //Liste gleich als aktualisiert propagieren! Ohne diese Zeile bleibt im Firstboot die Liste einfach noch leer
            RaisePropertyChanged(() => ProjectRoots);
            RaisePropertyChanged(() => SelectedProject);
        }


        public override void Refresh()
        {
            base.Refresh();
            // The project tree and the default name are rebuilt while OnModelChanged is detached,
            // and it is attached again at the end.
            Core.ModelChanged -= OnModelChanged;
            OnAvailableProjectsChanged();
            // Relies on OnAvailableProjectsChanged having set SelectedProject just before.
            NewProjectName = GetDefaultProjectName(SelectedProject.Project, "IwlanSystemConfigurator.ProjectNameId");
            Core.ModelChanged += OnModelChanged;
        }

        /// <summary>
        /// Unsubscribes before cancelling, so a late Completed event of this calculator cannot
        /// overwrite Result.
        /// </summary>
        protected override void CancelCalculation()
        {
            // Nothing to cancel before the first calculation has started.
            if (_calculator == null)
            {
                return;
            }

            // Detaching before Cancel means a late Completed event from this calculator is
            // ignored.
            _calculator.Completed -= OnCalculationCompleted;
            _calculator.Cancel();
        }

        private void OnCalculationCompleted(object sender, ResultCalculatedEventArgsBase e)
        {
            // Detaches so the handler runs only once for this calculator. Result is set before
            // RefreshAfterCalculation, which can then read it.
            _calculator.Completed -= OnCalculationCompleted;
            Result = e.Result;
            RefreshAfterCalculation();
        }

        /// <summary>
        /// Marks the result as stale and calculates it anew from the current model.
        /// </summary>
        protected override void StartCalculation()
        {
            // The previous calculator is neither cancelled nor detached here. Its handler would
            // detach the new calculator's handler through the field and set Result.
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, Core.Model);
            _calculator.Completed += OnCalculationCompleted;
            _calculator.Start();
        }

        /// <summary>
        /// Calculates without subscribing to Completed, so Result and CalculationFinished are not
        /// updated; the caller gets the result of StartExternal directly. A later CancelCalculation
        /// still targets this calculator.
        /// </summary>
        public ConfiguratorResultBase StartCalculationExternal()
        {
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, Core.Model);
            return _calculator.StartExternal();
        }
    }
}
