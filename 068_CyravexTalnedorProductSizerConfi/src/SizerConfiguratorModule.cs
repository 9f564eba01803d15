/*
 * Wires the sizer configurator into the host application. The constructor builds the shared model,
 * and Initialize creates the view model, registers it with the navigation manager and subscribes
 * to selection states and the unselected message. Selecting the module in a project or in the
 * portal refreshes the view model, which rescans the registry and recreates its commands;
 * unselecting it resets the view model and drops those commands. Initialize must run first,
 * because every handler returns early while the view model is still null.
 */
using System;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.SizerConfigurator.Models;
using Cyravex.Talnedor.Product.SizerConfigurator.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Cyravex.Talnedor.Product.SizerConfigurator
{
    public class SizerConfiguratorModule : IActivatableModule
    {
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private SizerConfiguratorViewModel _mainViewModel;
        private readonly SizerConfiguratorModel _sizerConfiguratorModel;

        public SizerConfiguratorModule(INavigationManager navigationManager, IMessenger messenger) 
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            // Only the state machine client comes from the service locator; the navigation manager
            // and messenger arrive through the constructor.
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            _sizerConfiguratorModel = new SizerConfiguratorModel();
        }


        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            if (_mainViewModel == null || message == null)
            {
                return;
            }
            if (message.AppModule == "SizerConfigurator")
            {
                _mainViewModel.Reset();
            }
        }


        private void OnModuleInPortalSelectedState(ModuleInPortalSelectedState state)
        {
            if (_mainViewModel == null || null == state)
            {
                return;
            }
            RefreshViewModel(state.AppModule);
        }


        private void OnModuleInProjectSelectedState(ModuleInProjectSelectedState state)
        {
            if (_mainViewModel == null || null == state)
            {
                return;
            }
            RefreshViewModel(state.AppModule);
        }


        private void RefreshViewModel(string appModuleName)
        {
            // This check repeats the subscription filters from Initialize, so a call with any
            // other module name leaves the view model untouched.
            if (appModuleName != "SizerConfigurator")
            {
                return;
            }
            _mainViewModel.Refresh();
        }


        public void Initialize()
        {
            _mainViewModel = new SizerConfiguratorViewModel(_sizerConfiguratorModel);
            _navigationManager.RegisterModule("SizerConfigurator", _mainViewModel);
            // Each filter lets through only events whose AppModule equals the name registered
            // above, so selections of other modules never reach these handlers.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState, (state) => state.AppModule == "SizerConfigurator");
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState, (state) => state.AppModule == "SizerConfigurator");
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, (message) => message.AppModule == "SizerConfigurator");
        }


        public bool Active { get; private set; }
    }
}
