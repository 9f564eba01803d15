/*
 * Hooks the device overview screen into the application's navigation and event flow. The
 * constructor takes its navigation, messaging and logging services by injection, but it fetches
 * the client state machine from the global service locator. Initialize creates the one
 * MasterViewModel and registers it under its module name. It then subscribes three handlers:
 * entering the module from a project or from the portal refreshes the view model, and an unselect
 * message resets it. Initialize must run before any of these events arrive, because every handler
 * dereferences the view model that only Initialize assigns.
 */
namespace Cyravex.SelectionTool.Product.Modules.DeviceOverview
{
  using System;
  using Base.Prism.SelectionTool;
  using Base.SelectionTool.Message;
  using Base.SelectionTool.Services;
  using Base.SelectionTool.States;
  using DesignPatterns;
  using Logging;
  using Messaging;
  using Microsoft.Practices.Prism.Modularity;
  using ServiceLocation;
  using ViewModels;
  using Windows.Prism;

  public class DeviceOverviewModule: IActivatableModule
  {
    private readonly ILogger _logger;
    private readonly IMessenger _messenger;
    private readonly INavigationManager _navigationManager;
    private readonly IStateMachineClientApplication _stateMachineClientApplication;
    private MasterViewModel _masterViewModel;

    public DeviceOverviewModule(INavigationManager navigationManager, IMessenger messenger, ILogger logger)
    {
      _navigationManager = navigationManager;
      _messenger = messenger;
      _logger = logger;
      // Resolved here rather than injected, so ServiceLocator.Current must already be set when the
      // module is constructed.
      _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
    }

    private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
    {
      if (message.AppModule == MasterViewModel.ApplikationModuleName)
      {
        _masterViewModel.Reset();
      }
    }

    private void OnModuleInPortalSelectedState(ApplicationModuleSelectedState state)
    {
      RefreshViewModel(state.AppModule);
    }

    private void OnModuleInProjectSelectedState(ApplicationModuleSelectedState state)
    {
      RefreshViewModel(state.AppModule);
    }

    private void RefreshViewModel(string appModule)
    {
      if (appModule == MasterViewModel.ApplikationModuleName)
      {
        _masterViewModel.Refresh();
      }
    }

    public bool Active { get; private set; }

    public void Initialize()
    {
      _masterViewModel = new MasterViewModel();

      _navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

      // Each subscription filter already limits delivery to this module's name, and the handlers
      // repeat the same check as a second guard.
      _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState, state => state.AppModule == MasterViewModel.ApplikationModuleName);
      _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState, state => state.AppModule == MasterViewModel.ApplikationModuleName);
      _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => message.AppModule == MasterViewModel.ApplikationModuleName);
    }
  }
}
