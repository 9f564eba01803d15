/*
 * Registers the configurator's main view model with navigation and ties it to application module
 * selection. Initialize builds one MasterViewModel, registers it under the name
 * SiriusPlantConfigurator, and subscribes to project-selected, portal-selected and unselected
 * events filtered to that name. Selection calls Refresh on the view model, and unselection calls
 * Reset. Initialize must run before any of these events arrive.
 */
using Cyravex;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using System;
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator
{
  public class SiriusPlantConfiguratorModule : IActivatableModule, IModule
  {
    private readonly IChangeTrackingService _changeTrackingService;
    private readonly ILogger _logger;
    private readonly IMessenger _messenger;
    private readonly INavigationManager _navigationManager;
    private readonly ISolutionGraphRepairService _solutionGraphRepairService;
    private readonly IStateMachineClientApplication _stateMachineClientApplication;
    private readonly IUserSelectionService _userSelectionService;
    /// <summary>
    /// Null until Initialize runs, and both handlers dereference it without a check.
    /// </summary>
    private MasterViewModel _mainViewModel;

    public bool Active { get; private set; }

    /// <summary>
    /// The constructor only stores the injected services; all registration waits for Initialize.
    /// </summary>
    public SiriusPlantConfiguratorModule(INavigationManager navigationManager, IMessenger messenger, IChangeTrackingService changeTrackingService, ILogger logger, IStateMachineClientApplication stateMachineClientApplication, ISolutionGraphRepairService solutionGraphRepairService, IUserSelectionService userSelectionService)
    {
      this._navigationManager = navigationManager;
      this._messenger = messenger;
      this._changeTrackingService = changeTrackingService;
      this._logger = logger;
      this._stateMachineClientApplication = stateMachineClientApplication;
      this._solutionGraphRepairService = solutionGraphRepairService;
      this._userSelectionService = userSelectionService;
    }

    public void Initialize()
    {
      // Created before any subscription, so a handler reached through the subscriptions never
      // finds the field null.
      this._mainViewModel = new MasterViewModel(this._userSelectionService);
      // Registered under the same text that IsThisModule compares against and that
      // Constants.ConfiguratorPrefix holds.
      this._navigationManager.RegisterModule("SiriusPlantConfigurator", this._mainViewModel);
      // Project and portal selection go to the same handler.
      this._stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(new Action<ModuleInProjectSelectedState>(this.OnModuleInProjectOrPortalSelectedState), (Predicate<ModuleInProjectSelectedState>) (state => SiriusPlantConfiguratorModule.IsThisModule(state.AppModule)));
      this._stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(new Action<ModuleInPortalSelectedState>(this.OnModuleInProjectOrPortalSelectedState), (Predicate<ModuleInPortalSelectedState>) (state => SiriusPlantConfiguratorModule.IsThisModule(state.AppModule)));
      // Unselection arrives through the messenger rather than the state machine, but uses the same
      // name filter.
      this._messenger.Subscribe<AppModuleUnselectedTechMessage>(new Action<AppModuleUnselectedTechMessage>(this.OnAppModuleUnselectedTechMessage), (Predicate<AppModuleUnselectedTechMessage>) (message => SiriusPlantConfiguratorModule.IsThisModule(message.AppModule)));
    }

    /// <summary>
    /// string == compares ordinally, so a different case or extra whitespace counts as another
    /// module.
    /// </summary>
    private static bool IsThisModule(string appModule)
    {
      return appModule == "SiriusPlantConfigurator";
    }

    private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
    {
      // Repeats the subscription filter, so a direct call for another module does nothing.
      if (!SiriusPlantConfiguratorModule.IsThisModule(message.AppModule))
        return;
      this._mainViewModel.Reset();
    }

    /// <summary>
    /// Both state types reach this handler through their shared ApplicationModuleSelectedState
    /// parameter.
    /// </summary>
    private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
    {
      if (!SiriusPlantConfiguratorModule.IsThisModule(state.AppModule))
        return;
      this._mainViewModel.Refresh();
    }
  }
}
