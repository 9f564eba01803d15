/*
 * Hooks the user selection assistant screen into navigation and into the application's state and
 * message flow. All services arrive through constructor injection and are held only to be passed
 * on to the one MasterViewModel that Initialize creates. Initialize registers that view model
 * under its module name. Entering the module from a project or from the portal refreshes the view
 * model, and an unselect message resets it, each only after IsThisModule matches. Initialize must
 * run before these events arrive, since every handler dereferences the view model that only
 * Initialize assigns.
 */
namespace Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant
{
  using Base.Locale;
  using Base.Prism.SelectionTool;
  using Base.SelectionTool.Message;
  using Base.SelectionTool.Services;
  using Base.SelectionTool.States;
  using Base.Text;
  using Base.Windows.Prism.Dialogs;
  using Base.Windows.Prism.Dialogs.InfoWaiting;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Business.SelectionTool.Services;
  using ComponentModel;
  using DesignPatterns;
  using Logging;
  using Messaging;
  using Microsoft.Practices.Prism.Modularity;
  using Talnedor.Base.UserSelection.Engine.Core;
  using ViewModels;
  using Windows.Prism;

  public class UserSelectionAssistantModule: IActivatableModule
  {
    private readonly IMessenger _messenger;
    private readonly INavigationManager _navigationManager;
    private readonly IStateMachineClientApplication _stateMachineClientApplication;
    private readonly ISolutionGraph _solutionGraph;
    private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
    private MasterViewModel _masterViewModel;
    private readonly ITextAppComponent _textApp;
    private readonly IProductService _productService;
    private readonly ICommercialService _commercialService;
    private readonly IInfoWaitingPopUpService _waitingPopupService;
    private readonly ILocaleAppComponent _localeAppComponent;
    private readonly IDialogService _dialogService;
    private readonly IChangeTrackingService _changeTracking;
    private readonly ILogger _logger;
    private readonly IUserSelectionService _userSelectionService;
    private readonly IDeviceFactoryService _deviceFactoryService;


    public UserSelectionAssistantModule(INavigationManager navigationManager, IMessenger messenger, IStateMachineClientApplication stateMachineClientApplication, ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness, ITextAppComponent textApp, ICommercialService commercialService, IInfoWaitingPopUpService waitingPopupService, IProductService productService, ILocaleAppComponent localeAppComponent, IDialogService dialogService, IChangeTrackingService changeTracking, ILogger logger, IUserSelectionService userSelectionService, IDeviceFactoryService deviceFactoryService)
    {
      _navigationManager = navigationManager;
      _messenger = messenger;
      _stateMachineClientApplication = stateMachineClientApplication;
      _solutionGraph = solutionGraph;
      _stateMachineClientBusiness = stateMachineClientBusiness;
      _textApp = textApp;
      _commercialService = commercialService;
      _waitingPopupService = waitingPopupService;
      _productService = productService;
      _localeAppComponent = localeAppComponent;
      _dialogService = dialogService;
      _changeTracking = changeTracking;
      _logger = logger;
      _userSelectionService = userSelectionService;
      _deviceFactoryService = deviceFactoryService;
    }

    /// <summary>
    /// Single point of comparison against the registered module name, shared by the subscription
    /// filters and the handlers.
    /// </summary>
    private static bool IsThisModule(string appModuleName)
    {
      return appModuleName == MasterViewModel.ApplikationModuleName;
    }

    private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
    {
      if (IsThisModule(message.AppModule))
      {
        _masterViewModel.Reset();
      }
    }

    private void OnModuleInPortalSelectedState(ModuleInPortalSelectedState state)
    {
      RefreshViewModel(state.AppModule);
    }

    private void OnModuleInProjectSelectedState(ApplicationModuleSelectedState state)
    {
      RefreshViewModel(state.AppModule);
    }

    private void RefreshViewModel(string appModule)
    {
      if (IsThisModule(appModule))
      {
        _masterViewModel.Refresh();
      }
    }

    public bool Active { get; private set; }

    public void Initialize()
    {
      // Arguments are positional, so their order must follow the view model constructor's
      // parameter list. That order differs from this class's own: change tracking comes before the
      // dialog service here.
      _masterViewModel = new MasterViewModel(_navigationManager, _messenger, _solutionGraph, _stateMachineClientBusiness, _textApp, _commercialService, _waitingPopupService, _productService, _localeAppComponent, _changeTracking, _dialogService, _logger, _userSelectionService, _deviceFactoryService);
      // The same name is the key under which the navigation manager hands out this view model.
      _navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

      // The subscription filter and the handler both test the module name, so a handler reached
      // any other way still ignores other modules.
      _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState, state => IsThisModule(state.AppModule));
      _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState, state => IsThisModule(state.AppModule));
      _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
    }
  }
}
