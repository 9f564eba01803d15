#region using

using System;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Program.Modules.DefaultModule.ViewModels;
using Cyravex.Windows.Prism;
using JetBrains.Annotations;
using Microsoft.Practices.Prism.Modularity;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DefaultModule
{
    [Module(ModuleName = DefaultModuleViewModel.ApplikationModuleName)]
    [UsedImplicitly]
    public class DefaultModule : IActivatableModule
    {
        private DefaultModuleViewModel _defaultModuleViewModel;

        private readonly IMessenger _messenger;

        private readonly INavigationManager _navigationManager;

        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        public bool Active { get; private set; }

        /// <summary>
        /// The state machine client comes from the global service locator, so it has to be
        /// registered before this constructor runs.
        /// </summary>
        public DefaultModule(INavigationManager navigationManager, IMessenger messenger)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }

        public void Initialize()
        {
            _defaultModuleViewModel = new DefaultModuleViewModel();
            _navigationManager.RegisterModule(DefaultModuleViewModel.ApplikationModuleName, _defaultModuleViewModel);
            // The explicit Action casts fix the generic event type, because C# cannot infer a type
            // argument from a method group together with an untyped lambda.
            _stateMachineClientApplication.Subscribe(
                (Action<ModuleInPortalSelectedState>) OnDeviceOverviewModuleSelectedState,
                state => state.AppModule == DefaultModuleViewModel.ApplikationModuleName);
            _messenger.Subscribe((Action<AppModuleUnselectedTechMessage>) OnAppModuleUnselectedTechMessage,
                message => message.AppModule == DefaultModuleViewModel.ApplikationModuleName);
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            if (message.AppModule == DefaultModuleViewModel.ApplikationModuleName)
            {
                _defaultModuleViewModel.Reset();
            }
        }

        private void OnDeviceOverviewModuleSelectedState(ModuleInPortalSelectedState state)
        {
            // This check mirrors the subscription predicate; a state for any other module is
            // ignored.
            if (state.AppModule == DefaultModuleViewModel.ApplikationModuleName)
            {
                _defaultModuleViewModel.Refresh();
            }
        }
    }
}
