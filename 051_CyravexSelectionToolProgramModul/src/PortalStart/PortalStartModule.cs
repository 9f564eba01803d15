/*
 * Hooks a portal start view model into navigation, and refreshes or resets it as the application
 * selects or unselects that module. The constructor takes the navigation manager and messenger,
 * and pulls the state machine client from the global service locator. Initialize creates the view
 * model, registers it under the module key and only then subscribes to both events, so the
 * handlers find the view model already built.
 */
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.PortalStart.ViewModel;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.PortalStart
{
    public class PortalStartModule : IModule, IActivatableModule
    {
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;

        private PortalStartViewModel _portalStart;

        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        public bool Active { get; private set; }

        public PortalStartModule(INavigationManager navigationManager,
                                 IMessenger messenger)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;

            // ServiceLocator.Current has to be set up before this module is constructed, because
            // the state machine client is resolved here rather than injected.
            var serviceLocator = ServiceLocator.Current;
            _stateMachineClientApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
        }

        public void Initialize()
        {
            _portalStart = new PortalStartViewModel();

            // The same key string is the filter in both subscriptions below and in both handler
            // checks; changing it means changing every one of them.
            _navigationManager.RegisterModule("PortalStartModule", _portalStart);

            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnPortalStartModuleSelectedState,
                state => state.AppModule == "PortalStartModule");

            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                message => message.AppModule == "PortalStartModule");
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            if (message.AppModule == "PortalStartModule")
                _portalStart.Reset();
        }

        private void OnPortalStartModuleSelectedState(ModuleInPortalSelectedState state)
        {
            if (state.AppModule == "PortalStartModule")
                _portalStart.Refresh();
        }
    }
}
