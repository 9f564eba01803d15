/*
 * Wires the other device configurator into the shell. Initialize creates the master view model,
 * registers it under ApplicationModuleName, and subscribes to both selection states and to the
 * unselected message, filtered by IsThisModule. Selection sets Active and then refreshes;
 * unselection clears Active and then resets. Initialize must run first, because the handlers use
 * _masterViewModel.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator
{
    /// <summary>
    /// Prism module of the other device configurator: registers its master view model with the
    /// navigation; the view model is refreshed when the module is selected in a project or in the
    /// portal and reset when it is left.
    /// </summary>
    public class OtherDeviceConfiguratorModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// Created in Initialize; the registered, refreshed and reset view model is this one
        /// instance.
        /// </summary>
        private MasterViewModel _masterViewModel;

        public OtherDeviceConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        /// <summary>
        /// True from a selection of this module until its unselected message arrives.
        /// </summary>
        public bool Active { get; private set; }

        public void Initialize()
        {
            _masterViewModel = new MasterViewModel();
            _navigationManager.RegisterModule(MasterViewModel.ApplicationModuleName, _masterViewModel);

            // Project and portal selection share one handler through the common base type
            // ApplicationModuleSelectedState.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // Exact, case-sensitive comparison, so only events that name this module pass the
            // filters.
            return appModule == MasterViewModel.ApplicationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // Active is cleared before Reset, so it is already false while the view model resets.
            Active = false;
            _masterViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // Active is set before Refresh, so it is already true while the view model refreshes.
            Active = true;
            _masterViewModel.Refresh();
        }
    }
}
