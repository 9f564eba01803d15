/*
 * Hooks the container module into the application's navigation and its state and message flow. The
 * constructor takes the navigation manager and messenger, and pulls the state machine client from
 * the service locator. Initialize creates a single view model and registers it with navigation
 * under the module name. It then subscribes so that selecting the module in the portal refreshes
 * the view model and unselecting it resets the view model.
 */
#region using

using System;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Program.Modules.ContainerModule.ViewModels;
using Cyravex.Windows.Prism;
using JetBrains.Annotations;
using Microsoft.Practices.Prism.Modularity;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.ContainerModule
{
    [Module(ModuleName = "ContainerModule")]
    [UsedImplicitly]
    public class ContainerModule : IActivatableModule
    {
        private ContainerModuleViewModel _containerModuleViewModel;
        private readonly IMessenger _messenger;

        private readonly INavigationManager _navigationManager;

        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        public bool Active { get; private set; }

        /// <summary>
        /// ServiceLocator.Current must already be configured when this runs, because the state
        /// machine client is resolved here rather than injected.
        /// </summary>
        public ContainerModule(INavigationManager navigationManager, IMessenger messenger)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }

        public void Initialize()
        {
            // The view model is created before any subscription, because both handlers dereference
            // it and would fail if an event arrived first.
            _containerModuleViewModel = new ContainerModuleViewModel();
            _navigationManager.RegisterModule("ContainerModule", _containerModuleViewModel);
            // The filter keeps only states for "ContainerModule".
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnDeviceOverviewModuleSelectedState,
                state => state.AppModule == "ContainerModule");
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                message => message.AppModule == "ContainerModule");
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // The handler repeats the filter's name check, so a call for another module leaves the
            // view model untouched.
            if (message.AppModule == "ContainerModule")
            {
                _containerModuleViewModel.Reset();
            }
        }

        private void OnDeviceOverviewModuleSelectedState(ModuleInPortalSelectedState state)
        {
            if (state.AppModule == "ContainerModule")
            {
                _containerModuleViewModel.Refresh();
            }
        }
    }
}
