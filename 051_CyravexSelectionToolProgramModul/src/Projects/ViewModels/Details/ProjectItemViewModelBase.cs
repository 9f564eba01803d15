namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details
{
  using Base.Locale;
  using Base.Prism.SelectionTool;
  using Base.Prism.SelectionTool.Commands.Applications;
  using Base.Prism.SelectionTool.Commands.Business;
  using Base.SelectionTool.Message;
  using Base.SelectionTool.Services;
  using Base.SelectionTool.States;
  using Base.Text;
  using Business.SelectionTool.Messages;
  using Business.SelectionTool.Model;
  using Business.SelectionTool.Services;
  using DesignPatterns;
  using Helper;
  using Logging;
  using Messaging;
  using Microsoft.Practices.Prism.Commands;
  using ServiceLocation;
  using State;
  using Windows.Prism;
  using Windows.Prism.Popup;

  /// <summary>
  ///   View model for details
  /// </summary>
  public class ProjectItemViewModelBase : ViewModelBase
  {
    /// <summary>
    ///   Assign the identifiable to be used
    /// </summary>
    private readonly Identifiable _identifiable;

    /// <summary>
    ///   Assign the show context bar menu to be used
    /// </summary>
    private bool _showContextMenuBar;

    /// <summary>
    ///  Constructor.
    /// </summary>
    public ProjectItemViewModelBase(Identifiable identifiable)
    {
      // The identifiable is stored before the commands are built, because their can-execute checks
      // read it.
      _identifiable = identifiable;

      // When no service locator is set, every service property stays null, and members that use
      // them will throw.
      DefineServices();
      CreateCommands();
    }

    #region Properties

    /// <summary>
    ///   Gets or sets the state machine client for navigation / application.
    /// </summary>
    protected IStateMachineClientApplication ApplicationStateClient { get; private set; }

    /// <summary>
    ///   Gets or sets the state machine client for business.
    /// </summary>
    protected IStateMachineClientBusiness BusinessStateClient { get; private set; }

    /// <summary>
    ///   Gets or sets the closing context menu command.
    /// </summary>
    public DelegateCommand CloseContextMenuCommand { get; set; }

    /// <summary>
    ///   Gets or sets the command to copy a device model.
    /// </summary>
    public DelegateCommand CopyIdentifiableCommand { get; set; }

    /// <summary>
    ///   Gets or sets the command to show the migration wizard.
    /// </summary>
    public DelegateCommand ShowMigrationWizardCommand { get; set; }

    /// <summary>
    ///   Gets the locale application component.
    /// </summary>
    protected ILocaleAppComponent LocaleAppComponent { get; private set; }

    /// <summary>
    ///   Gets the logger.
    /// </summary>
    protected ILogger Logger { get; private set; }

    /// <summary>
    ///   Gets the messenger.
    /// </summary>
    protected IMessenger Messenger { get; private set; }

    /// <summary>
    ///   Indicates the name.
    /// </summary>
    public string Name
    {
      // Throws if the view model was built with a null identifiable.
      get { return _identifiable.Name; }
    }

    /// <summary>
    ///   Indicates the navigation manager.
    /// </summary>
    protected INavigationManager NavigationManager { get; private set; }

    /// <summary>
    ///   Gets the popup service.
    /// </summary>
    protected IPopupService PopupService { get; private set; }

    /// <summary>
    ///   Indicates the product service.
    /// </summary>
    protected IProductService ProductService { get; private set; }

    /// <summary>
    ///   Gets or sets the delete identifiable command
    /// </summary>
    public DelegateCommand RemoveIdentifiableCommand { get; set; }

    /// <summary>
    ///   Shows the context menu bar.
    /// </summary>
    public bool ShowContextMenuBar
    {
      get { return _showContextMenuBar; }

      set
      {
        _showContextMenuBar = value;
        RaisePropertyChanged(() => ShowContextMenuBar);
      }
    }

    /// <summary>
    ///   Indicates the solution graph.
    /// </summary>
    protected ISolutionGraph SolutionGraph { get; private set; }

    /// <summary>
    ///   Indicates the text application component.
    /// </summary>
    protected ITextAppComponent TextAppComponent { get; private set; }
    #endregion

    #region Methods

    /// <summary>
    ///   Initializes commands and their execution.
    /// </summary>
    private void CreateCommands()
    {
      CopyIdentifiableCommand = new DelegateCommand(OnCopyIdentifiableCommandExecute, OnCopyIdentifiableCommandCanExecute);
      CloseContextMenuCommand = new DelegateCommand(OnCloseContextMenuCommandExecute, OnCloseContextMenuCommandCanExecute);
      RemoveIdentifiableCommand = new DelegateCommand(OnRemoveIdentifiableCommandExecute, OnRemoveIdentifiableCommandCanExecute);
      ShowMigrationWizardCommand = new DelegateCommand(OnShowMigrationWizardCommandExecute, OnShowMigrationWizardCommandCanExecute);
    }

    /// <summary>
    /// Defines the services.
    /// </summary>
    protected void DefineServices()
    {
      IServiceLocator serviceLocator = ServiceLocator.Current;
      if (null == serviceLocator)
      {
        return;
      }

      Messenger = serviceLocator.GetInstance<IMessenger>();

      NavigationManager = serviceLocator.GetInstance<INavigationManager>();
      BusinessStateClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
      ApplicationStateClient = serviceLocator.GetInstance<IStateMachineClientApplication>();
      LocaleAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
      SolutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
      TextAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
      ProductService = serviceLocator.GetInstance<IProductService>();
      Logger = serviceLocator.GetInstance<ILogger>();
      PopupService = serviceLocator.GetInstance<IPopupService>();
    }

    /// <summary>
    ///   Opens the device
    /// </summary>
    protected void GotoDevice()
    {
      GotoModule("ProjectDeviceProperties");
    }

    /// <summary>
    ///   Selects the project module by name
    /// </summary>
    protected void GotoModule(string moduleName)
    {
      // The message type follows the current state: project state sends a project module message,
      // and the three portal or dialog states send a portal module message.
      IState state = ApplicationStateClient.GetCurrentState();
      if (state is ModuleInProjectSelectedState)
      {
        ProjectsHelper.UpdateApplicationState(ApplicationStateClient, new ProjectModuleSelectedTechMessage(this, moduleName));
        return;
      }

      if (state is ModuleInPortalSelectedState)
      {
        ProjectsHelper.UpdateApplicationState(ApplicationStateClient, new PortalModuleSelectedTechMessage(this, moduleName));
        return;
      }

      if (state is ModuleInPortalWizardSelectedState)
      {
        ProjectsHelper.UpdateApplicationState(ApplicationStateClient, new PortalModuleSelectedTechMessage(this, moduleName));
        return;
      }

      if (state is ModuleInDialogSelectedState)
      {
        ProjectsHelper.UpdateApplicationState(ApplicationStateClient, new PortalModuleSelectedTechMessage(this, moduleName));
        return;
      }

      // Any other state is treated as an error rather than ignored, so navigation from an
      // unhandled state fails loudly.
      throw new ProjectsException(string.Format("No proccessing information for state {0}.", state));
    }

    /// <summary>
    ///   Executes when the migration wizard is starting for selected device.
    /// </summary>
    protected virtual void OnShowMigrationWizardCommandExecute()
    {
      // A new command object is created on every call; the selected device is not passed, so the
      // command works from its own context.
      new ShowMigrationWizardCommand().Execute(null);
    }

    /// <summary>
    ///   Indicates if the migration wizard is possible executable for selected device
    /// </summary>
    protected virtual bool OnShowMigrationWizardCommandCanExecute()
    {
      return new ShowMigrationWizardCommand().CanExecute(null);
    }

    /// <summary>
    ///   Opens the projects module.
    /// </summary>
    protected void GotoProjects()
    {
      GotoModule("Projects");
    }

    /// <summary>
    ///   Executes when the closing context menu command is possible executable
    /// </summary>
    private static bool OnCloseContextMenuCommandCanExecute()
    {
      return true;
    }

    /// <summary>
    ///   Closes the context bar menu
    /// </summary>
    private void OnCloseContextMenuCommandExecute()
    {
      ShowContextMenuBar = false;
    }

    /// <summary>
    ///   Executes when the copy command is possible executable
    /// </summary>
    private bool OnCopyIdentifiableCommandCanExecute()
    {
      // The can-execute result is read from CopyCommand with this item, so copy is enabled only
      // when that command accepts it.
      return new CopyCommand().CanExecute(_identifiable);
    }

    /// <summary>
    ///   Copies the identifiable.
    /// </summary>
    private void OnCopyIdentifiableCommandExecute()
    {
      // The can-execute check may not run before Execute, so a null identifiable is guarded here
      // as well.
      if (null == _identifiable)
      {
        return;
      }

      new CopyCommand().Execute(_identifiable);
    }

    /// <summary>
    ///   Executes when the remove command is possible executable
    /// </summary>
    private bool OnRemoveIdentifiableCommandCanExecute()
    {
      return new RemoveCommand().CanExecute(_identifiable);
    }

    /// <summary>
    ///   Deletes the identifiable
    /// </summary>
    private void OnRemoveIdentifiableCommandExecute()
    {
      // The can-execute check may not run before Execute, so a null identifiable is guarded here
      // as well.
      if (null == _identifiable)
      {
        return;
      }

      new RemoveCommand().Execute(_identifiable);
    }

    /// <summary>
    ///   Select the device or project in the business state.
    /// </summary>
    private void SelectIdentifiable(Identifiable identifiable)
    {
      if (null == identifiable)
      {
        return;
      }

      // Device is checked before Project; an identifiable of any other type is not selected.
      if (identifiable is Device)
      {
        ProjectsHelper.UpdateBusinessState(BusinessStateClient, new DevicesSelectedMessage(this, (Device)identifiable));
        return;
      }

      if (identifiable is Project)
      {
        ProjectsHelper.UpdateBusinessState(BusinessStateClient, new ProjectsSelectedMessage(this, (Project)identifiable));
      }
    }

    /// <summary>
    ///   Selects the current identifiable.
    /// </summary>
    protected void SelectIdentifiable()
    {
      if (null == _identifiable)
      {
        return;
      }

      SelectIdentifiable(_identifiable);
    }
    #endregion
  }
}
