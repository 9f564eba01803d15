/*
 * Drives the Ident plant configurator's result page. It computes the devices for the plant from
 * three configurator models and writes them into a chosen project. The page subscribes to the
 * core's model and project-list events in the constructor. Reset detaches both handlers, and
 * Refresh pauses the model handler while it rebuilds the project tree and the default project
 * name. StartAndGetCalculationResult builds a ResultCalculator from the plant, RFID and code
 * reader models. CreateDevices takes a successful result and adds its subgraphs and connections to
 * the solution with one AddConnectedSubGraphsCommand, while a waiting popup is shown.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.ViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  using Business.SelectionTool.Model;
  using Business.SelectionTool.Model.Network;
  using Business.SelectionTool.Services;

  using Cyravex.Collections.Generic;

  using Talnedor.Base.UserSelection.Engine.Core;
  using Talnedor.Base.UserSelection.Engine.Helper;
  using Talnedor.Base.UserSelection.Engine.ValueObjects;
  using Talnedor.Base.UserSelection.Engine.ViewModels;
  using Talnedor.Product.IdentConfigurator.Core;
  using Talnedor.Product.IdentConfigurator.Core.ResultCalculation;

  using Cyravex.Base.Prism.SelectionTool.Commands.Business;
  using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;

  public partial class ResultPageViewModel : ResultPageViewModelBase
  {
    #region Fields

    private readonly IUserSelectionConfiguratorCore _codeReaderCore;
    private readonly IUserSelectionConfiguratorCore _rfidCore;
    private readonly ServiceWrapper _serviceWrapper;
    private readonly IDeviceFactoryService _deviceFactoryService;

    private ResultCalculator _calculator;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// The base class is bound to the main core's "ResultPage". The RFID and code reader cores are
    /// only kept so that their models can feed the calculator.
    /// </summary>
    public ResultPageViewModel(IUserSelectionConfiguratorCore core, IUserSelectionConfiguratorCore rfidCore,
      IUserSelectionConfiguratorCore codeReaderCore, ServiceWrapper serviceWrapper, IDeviceFactoryService deviceFactoryService)
      : base(core, core.GetPage("ResultPage"), "IdentPlantConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
    {
      this._rfidCore = rfidCore;
      this._codeReaderCore = codeReaderCore;
      this._serviceWrapper = serviceWrapper;
      this._deviceFactoryService = deviceFactoryService;
      this.CreateDevicesCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(this.OnIdentCreateDevicesExecute, this.OnCanCreateDevicesExecute);
      this.Core.ModelChanged += this.OnModelChanged;

      this.Core.AvailableProjectsChanged += this.OnAvailableProjectsChanged;
    }

    #endregion

    #region Properties

    public override string IconPath
    {
      // A pack URI into the product assembly's icon folder, which is the same folder passed to the
      // base constructor.
      get { return "pack://application:,,,/Tst.Product.IdentConfigurator;component/Views/Icons/icon_stack1_b24.svg"; }
    }

    public override string Description
    {
      // Returns a text id, not display text.
      get { return "IdentPlantConfigurator.ResultPage.Description"; }
    }

    #endregion

    #region Public Methods

    protected override void CreateDevices(Project project, string newProjectNameId, ConfiguratorResultBase result)
    {
      // A failed result creates nothing and shows no popup.
      if (!result.Successful)
      {
        return;
      }

      var core = this.Core;

      // The finally block closes the waiting popup even if building or executing the command
      // throws.
      try
      {
        core.StartWaitingPopup(
          "IdentPlantConfigurator.WaitingPopupTitle",
          "IdentPlantConfigurator.WaitingPopupText");

        var solution = this._serviceWrapper.GlobalSolutionGraph.GetSolution();

        var logicalConnections = result.ResultGraph.GetIdentifiableAssociations<LogicalConnection>();
        var topologyConnections = result.ResultGraph.GetIdentifiableAssociations<Connection>();

        var addSubGraphsCommand = new AddConnectedSubGraphsCommand();
        foreach (var identifiable in result.SubGraphRoots)
        {
          // Network roots are placed at solution level, with the solution cast to Project. Every
          // other root goes into the project the user picked.
          var target = identifiable is Network ? (Project)solution : project;
          var subGraphMetaInfo = ResultCalculationHelper.GetSubGraphMetaInfo(identifiable, result.ResultGraph, target);
          addSubGraphsCommand.SubGraphMetaInfos.Add(new SubGraphMetaInfo
                                                    {
                                                      SubGraph = subGraphMetaInfo,
                                                      Target = target,
                                                    });
        }

        // Only connections that no collected subgraph already contains are added separately. This
        // keeps connections whose ends lie in different subgraphs without adding a contained one
        // twice.
        var notReferencedConnections = logicalConnections.OfType<IdentifiableAssociation>()
          .Concat(topologyConnections)
          .Where(a => !Exists(addSubGraphsCommand.SubGraphMetaInfos, a));

        addSubGraphsCommand.Connections.AddRange(notReferencedConnections);

        addSubGraphsCommand.DoNotAdjustProjectName = true;
        addSubGraphsCommand.NewProjectNameId = newProjectNameId;

        // A parent is looked up only when a new project is to be created. It is the project that
        // holds the core's current device.
        if (newProjectNameId != null)
        {
          var currentDevice = this.Core.GetCurrentDevice();
          var newProjectParent = this._serviceWrapper.GlobalSolutionGraph.GetProject(currentDevice);
          addSubGraphsCommand.NewProjectParent = newProjectParent;
        }

        addSubGraphsCommand.Execute(null);
      }
      finally
      {
        core.StopWaitingPopup();
      }
    }

    /// <summary>
    /// Returns true as soon as any subgraph contains the identifiable, and false for an empty list.
    /// </summary>
    private static bool Exists(IList<SubGraphMetaInfo> subGraphMetaInfos, IIdentifiable<string> identifiable)
    {
      return subGraphMetaInfos.Select(s => s.SubGraph)
        .Any(g => g.ExistsIdentifiable(identifiable));
    }

    protected override string GetDefaultProjectName(Project parent, string defaultProjectNameId)
    {
      // The template comes from the text component by id. It is made unique against the names of
      // every Project in the global solution graph, using the "{0}_{1}" pattern.
      var template = this.Core.TextAppComponent.GetText(defaultProjectNameId);
      var existingNames = this._serviceWrapper.GlobalSolutionGraph.GetIdentifiables<Project>().Select(item => item.Name);

      return NameHelper.CreateUniqueName(template, "{0}_{1}", existingNames, true);
    }

    /// <summary>
    /// Rebuilds the tree with a single root for the global solution. It then restores the
    /// selection: the previously selected project if it still appears in the flattened tree,
    /// otherwise the solution's default project when nothing was selected before, otherwise the
    /// root itself.
    /// </summary>
    private void OnAvailableProjectsChanged()
    {
      var selected = this.SelectedProject;

      var identProjectRoot = GetRootProjectViewModel(this._serviceWrapper.GlobalSolutionGraph);

      this.ProjectRoots = new ObservableCollection<ProjectViewModel> { identProjectRoot };
      var flatList = new ObservableCollection<ProjectViewModel>(identProjectRoot.GetAsFlatList());

      if (selected == null)
      {
        var defaultProject = SolutionHelper.GetDefaultProject(this._serviceWrapper.GlobalSolutionGraph);
        this.SelectedProject = flatList.FirstOrDefault(p => p.Project == defaultProject) ?? this.ProjectRoots.FirstOrDefault();
      }
      else
      {
        this.SelectedProject = flatList.FirstOrDefault(p => p.Project == selected.Project) ?? this.ProjectRoots.FirstOrDefault();
      }

      this.RaisePropertyChanged(() => this.ProjectRoots);
      this.RaisePropertyChanged(() => this.SelectedProject);
    }

    /// <summary>
    /// Recomputes the suggested name just before creating the devices, so that it reflects projects
    /// added since the page was last refreshed. SelectedProject must not be null here.
    /// </summary>
    private void OnIdentCreateDevicesExecute()
    {
      this.NewProjectName = this.GetDefaultProjectName(this.SelectedProject.Project, "IdentPlantConfigurator.RootProjectNameId1");

      this.OnCreateDevicesExecute();
    }

    public override void Refresh()
    {
      base.Refresh();
      // The model handler is detached while the project tree and the name are rebuilt, so
      // ModelChanged events raised during these steps are not handled. Removing it and then adding
      // it again leaves one subscription if there was one before.
      this.Core.ModelChanged -= this.OnModelChanged;

      this.OnAvailableProjectsChanged();
      this.NewProjectName = this.GetDefaultProjectName(this.SelectedProject.Project, "IdentPlantConfigurator.RootProjectNameId1");
      this.Core.ModelChanged += this.OnModelChanged;
    }

    public override void Reset()
    {
      // Both event handlers are detached before the calculation is cancelled. After a Reset,
      // Refresh adds back only the ModelChanged handler.
      this.Core.ModelChanged -= this.OnModelChanged;
      this.Core.AvailableProjectsChanged -= this.OnAvailableProjectsChanged;
      this.CancelCalculation();
      this.ResetPreviewArticles();
      base.Reset();
    }

    /// <summary>
    /// Works synchronously and always returns the calculator. An exception from CreateAllDevices is
    /// logged and turned into the "IdentPlantConfigurator.CalculationError" message id in
    /// ErrorMessages, so callers check that list instead of catching. An exception from the
    /// constructor is not caught.
    /// </summary>
    public ResultCalculator StartAndGetCalculationResult()
    {
      this.CalculationFinished = false;

      this._calculator = new ResultCalculator(
        this._serviceWrapper,
        this.Core.Model,
        this._rfidCore.Model,
        this._codeReaderCore.Model,
        this._serviceWrapper.AccessoryTypeService,
        this._deviceFactoryService);

      this._calculator.Cancel();
      this.CalculationFinished = true;

      try
      {
        this._calculator.CreateAllDevices();
      }
      catch (System.Exception exception)
      {
        this._serviceWrapper.Logger.Error(exception, this);
        this._calculator.ErrorMessages.Add("IdentPlantConfigurator.CalculationError");
      }

      return this._calculator;
    }

    #endregion
  }
}
