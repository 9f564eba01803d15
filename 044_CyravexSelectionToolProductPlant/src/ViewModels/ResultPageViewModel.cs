/*
 * Drives the result page of the plant configurator. It runs a ResultCalculator over the core model
 * and stores the result the calculator reports. It turns a successful result into devices,
 * networks and connections in the solution through an AddConnectedSubGraphsCommand. The project
 * choice follows the global solution graph: the project tree is rebuilt whenever the core reports
 * changed projects, and the previous selection is kept where it can be found. The constructor
 * subscribes to the core's ModelChanged and AvailableProjectsChanged events, and Reset removes
 * both handlers and cancels any running calculation before the base reset.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  /// <summary>
  /// Result page for the plant configurator; Result, SelectedProject, ProjectRoots, NewProjectName
  /// and the refresh logic used here come from the base class hierarchy.
  /// </summary>
  public class ResultPageViewModel : ResultPageViewModelBase
  {
    #region Constants

    /// <summary>
    /// Text IDs handed to Core.StartWaitingPopup while CreateDevices imports a result; the popup is
    /// closed again in the finally block of CreateDevices.
    /// </summary>
    private const string WaitingPopupTitle = "PlantConfigurator.WaitingPopupTitle";
    private const string WaitingPopupText = "PlantConfigurator.WaitingPopupText";

    #endregion

    #region Private fields

    /// <summary>
    /// Passed to every ResultCalculator and exposed read-only through Host.
    /// </summary>
    private readonly AsiConfiguratorHost _host;
    /// <summary>
    /// Gives access to the global solution graph, the statistics service and the locale component,
    /// and is also handed to each calculator.
    /// </summary>
    private readonly ServiceWrapper _wrapper;
    /// <summary>
    /// Calculator of the latest StartCalculation; null until the first calculation starts, and not
    /// cleared after completion or cancellation.
    /// </summary>
    private ResultCalculator _calculator;

    #endregion

    #region Public properties

    /// <summary>
    /// Gets the host for communication with the parent application.
    /// </summary>
    public AsiConfiguratorHost Host
    {
      get { return _host; }
    }

    /// <summary>
    /// Gets the path to the icon.
    /// </summary>
    public override string IconPath
    {
      get
      {
        return string.Format("pack://application:,,,{0}icon_stack1_b24.svg", "/Product.PlantConfigurator;component/Views/Icons/");
      }
    }

    /// <summary>
    /// Shows descriptions if applicable.
    /// </summary>
    public override bool ShowDescription
    {
      get { return base.ShowDescription; }

      set
      {
        base.ShowDescription = value;

        // The additional page exists only after a calculation produced a PlantConfiguratorResult;
        // before that, the flag is stored only on this page.
        if (AdditionalResultPage != null)
        {
          AdditionalResultPage.ShowDescription = ShowDescription;
        }

        RaisePropertyChanged(() => ShowDescription);
      }
    }

    #endregion

    #region Constructors and destructors

    /// <summary>
    /// The execute and can-execute handlers of CreateDevicesCommand come from the base class. Reset
    /// later detaches both core event handlers subscribed here.
    /// </summary>
    public ResultPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, ServiceWrapper wrapper, AsiConfiguratorHost host)
      : base(core, compositionModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
    {
      _wrapper = wrapper;
      _host = host;

      CreateDevicesCommand = new DelegateCommand(OnCreateDevicesExecute, OnCanCreateDevicesExecute);
      Core.ModelChanged += OnModelChanged;
      Core.AvailableProjectsChanged += OnAvailableProjectsChanged;
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Detaches the completion handler before cancelling, so a calculation that still finishes
    /// cannot overwrite Result or rebuild the additional page. Does nothing if no calculation was
    /// ever started.
    /// </summary>
    protected override void CancelCalculation()
    {
      if (_calculator == null)
      {
        return;
      }

      _calculator.Completed -= OnCalculationCompleted;
      _calculator.Cancel();
    }

    /// <summary>
    /// Creates devices and a project from a result.
    /// </summary>
    /// <param name="project">The parent project.</param>
    /// <param name="newProjectNameId">The project name to be applied when the user-selection created a new project.</param>
    /// <param name="result">The result.</param>
    protected override void CreateDevices(Cyravex.Business.SelectionTool.Model.Project project, string newProjectNameId, ConfiguratorResultBase result)
    {
      // An unsuccessful result returns before the waiting popup is shown, so nothing is imported
      // and no statistics are recorded.
      if (!result.Successful)
      {
        return;
      }

      var core = Core;

      try
      {
        // The finally block closes this popup even when building or executing the command throws.
        core.StartWaitingPopup(WaitingPopupTitle, WaitingPopupText);

        // Sub-graphs rooted at a Network are attached to the solution returned here rather than to
        // the chosen project.
        var global = _wrapper.GlobalSolutionGraph.GetSolution();
        var networks = result.ResultGraph.GetIdentifiableAssociations<LogicalConnection>();
        var connections = result.ResultGraph.GetIdentifiableAssociations<Cyravex.Business.SelectionTool.Model.Connection>();

        // commands for import of graph
        var command = new AddConnectedSubGraphsCommand();

        foreach (var subGraphRoot in result.SubGraphRoots)
        {
          // Example: a result with one Network root and one device root yields two meta infos; the
          // network targets the global solution and the other root targets the given project.
          var target = subGraphRoot is Cyravex.Business.SelectionTool.Model.Network.Network ? global : project;
          var subGraph = ResultCalculationHelper.GetSubGraphMetaInfo(subGraphRoot, result.ResultGraph, target);
          command.SubGraphMetaInfos.Add(new SubGraphMetaInfo { SubGraph = subGraph, Target = target });
        }

        // Only logical connections and connections that no collected sub-graph already contains
        // are passed separately, so associations inside a sub-graph are not imported twice. OfType
        // only widens the LogicalConnection sequence so it can be concatenated with the
        // connections. With no sub-graph roots, every association is passed.
        var remaining = networks.OfType<Cyravex.Business.SelectionTool.Model.IdentifiableAssociation>().Concat(connections).Where(a => !Exists(command.SubGraphMetaInfos, a));
        command.Connections.AddRange(remaining);
        command.DoNotAdjustProjectName = true;
        command.NewProjectNameId = newProjectNameId;

        // if the project name ID is present the user-selection has created a new project and those must be put inside the selected project
        if (newProjectNameId != null)
        {
          // The new project is parented to the project that holds the core's current device,
          // looked up in the global solution graph.
          var device = Core.GetCurrentDevice();
          var parentProject = _wrapper.GlobalSolutionGraph.GetProject(device);
          command.NewProjectParent = parentProject;
        }

        command.Execute(null);

        // Statistics are recorded only after the command executed without throwing.
        SetStatistics(result, _wrapper.StatisticsService, StatisticsEventIds.PlantconfigurationCreateDevices, StatisticsEventIds.PlantconfigurationCreateArticles);
      }
      finally
      {
        core.StopWaitingPopup();
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// True when at least one collected sub-graph contains the identifiable; an empty list gives
    /// false.
    /// </summary>
    private static bool Exists(IList<SubGraphMetaInfo> subGraphMetaInfos, Cyravex.IIdentifiable<string> identifiable)
    {
      return subGraphMetaInfos.Select(s => s.SubGraph).Any(g => g.ExistsIdentifiable(identifiable));
    }
    
    /// <summary>
    /// Delegates to BusinessCommandHelper.CreateProjectName, passing the text component, the global
    /// solution graph, the parent project and the name ID.
    /// </summary>
    protected override string GetDefaultProjectName(Cyravex.Business.SelectionTool.Model.Project parent, string defaultProjectNameId)
    {
      return BusinessCommandHelper.CreateProjectName(Core.TextAppComponent, _wrapper.GlobalSolutionGraph, parent, defaultProjectNameId);
    }

    private void OnAvailableProjectsChanged()
    {
      // because the root project object is a wrapper object that is being created on demand we have to save the selected one and find the 
      // new wrapper or set the root node as the new selected one
      var selected = SelectedProject;

      // The tree has a single root built from the global solution graph; flattening it lets the
      // lookups below match projects at any depth.
      var rootProject = GetRootProjectViewModel(_wrapper.GlobalSolutionGraph);
      ProjectRoots = new ObservableCollection<ProjectViewModel> { rootProject };

      var projects = new ObservableCollection<ProjectViewModel>(rootProject.GetAsFlatList());

      if (selected == null)
      {
        // if no project was selected we search for the default project of the solution
        var defaultProject = _wrapper.GlobalSolutionGraph.GetDefaultProject();
        var defaultProjectViewModel = projects.FirstOrDefault(p => p.Project == defaultProject);
        // Fallback order is the solution's default project, then the root; a default project
        // missing from the tree also falls back to the root.
        SelectedProject = defaultProjectViewModel ?? ProjectRoots.FirstOrDefault();
      }
      else
      {
        // if a project was selected before the change of the available projects we need to find the corresponding project in the new list
        var selectedProject = projects.FirstOrDefault(p => p.Project == selected.Project);
        // Matched by the underlying Project, because the project view models are new objects after
        // each rebuild.
        SelectedProject = selectedProject ?? ProjectRoots.FirstOrDefault();
      }

      RaisePropertyChanged(() => ProjectRoots);
      RaisePropertyChanged(() => SelectedProject);
    }

    /// <summary>
    /// Detaches itself from the calculator, then stores the result, builds the overview page when
    /// possible and refreshes the page.
    /// </summary>
    private void OnCalculationCompleted(object sender, ResultCalculatedEventArgs e)
    {
      if (_calculator != null)
      {
        _calculator.Completed -= OnCalculationCompleted;
      }

      Result = e.Result;


      // Only a PlantConfiguratorResult carries overview rows; for any other result type, the
      // previous additional page, if any, stays as it was.
      if (Result is PlantConfiguratorResult)
      {
        var result = ( PlantConfiguratorResult )Result;
        AdditionalResultPage = new AdditionalResultPageViewModel(result.OverviewRows);
      }

      RefreshAfterCalculation();
    }

    /// <summary>
    /// ModelChanged is detached while the project list is rebuilt and the default name is set, so a
    /// ModelChanged raised during those steps is not handled. Removing the handler before adding it
    /// back keeps a single subscription.
    /// </summary>
    public override void Refresh()
    {
      base.Refresh();

      Core.ModelChanged -= OnModelChanged;

      OnAvailableProjectsChanged();
      // SelectedProject is non-null here whenever GetRootProjectViewModel returns a root, because
      // OnAvailableProjectsChanged falls back to that root.
      NewProjectName = GetDefaultProjectName(SelectedProject.Project, "PlantConfigurator.ProjectNameId");

      Core.ModelChanged += OnModelChanged;
    }

    public override void Reset()
    {
      // Handlers are removed first so that no core event reaches this page during the reset; a
      // later Refresh re-attaches ModelChanged only.
      Core.ModelChanged -= OnModelChanged;
      Core.AvailableProjectsChanged -= OnAvailableProjectsChanged;

      CancelCalculation();
      ResetPreviewArticles();
      base.Reset();
    }

    /// <summary>
    /// Counts the result's devices by DeviceTypeId and its articles by Mlfb, and records each count
    /// map with the two-letter language of the current culture. A null result records nothing.
    /// </summary>
    private void SetStatistics(PlantConfiguratorResult result)
    {
      if (result == null)
      {
        return;
      }

      // Example: three devices of type A and one of type B give { A: "3", B: "1" }; the counts are
      // stored as strings.
      var devices = result.ResultGraph.GetIdentifiables<Cyravex.Business.SelectionTool.Model.Device>().GroupBy(device => device.DeviceTypeId).ToDictionary(grouping => grouping.Key, grouping => grouping.Count().ToString());
      _wrapper.StatisticsService.RecordAsync(StatisticsEventIds.PlantconfigurationCreateDevices, devices, _wrapper.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);

      var articles = result.ResultGraph.GetIdentifiables<Cyravex.Business.SelectionTool.Model.Article>().GroupBy(article => article.Mlfb).ToDictionary(grouping => grouping.Key, grouping => grouping.Count().ToString());
      _wrapper.StatisticsService.RecordAsync(StatisticsEventIds.PlantconfigurationCreateArticles, articles, _wrapper.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);
    }

    /// <summary>
    /// Clears CalculationFinished and creates a new calculator on the current core model. It
    /// subscribes before StartAsync so that an early completion is not missed.
    /// </summary>
    protected override void StartCalculation()
    {
      CalculationFinished = false;
      _calculator = new ResultCalculator(_wrapper, Core.Model, _host);
      _calculator.Completed += OnCalculationCompleted;
      _calculator.StartAsync();
    }

    #endregion
  }
}
