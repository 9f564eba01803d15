/*
 * Wires the mall products configurator into the shell. Initialize creates the view model and
 * registers it with the navigation manager under ApplicationModuleName. It then subscribes:
 * selecting the module in a project or in the portal calls Refresh, and the unselected message
 * calls Reset. IsThisModule filters every subscription, so events of other modules never reach the
 * handlers. Initialize must run before any of these events, because the handlers use
 * _mainViewModel.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Talnedor.Product.MallProductsConfigurator.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator
{
    /// <summary>
    /// Prism module of the mall products configurator: registers its view model with the
    /// navigation, refreshes it for the selected device when the module is selected and resets it
    /// when the module is left.
    /// </summary>
    public class MallProductsConfiguratorModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// Null until Initialize runs; it is the same instance registered with the navigation and
        /// refreshed or reset later.
        /// </summary>
        private MallProductsConfiguratorViewModel _mainViewModel;

        public MallProductsConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            _mainViewModel = new MallProductsConfiguratorViewModel();
            _navigationManager.RegisterModule(MallProductsConfiguratorViewModel.ApplicationModuleName, _mainViewModel);

            // Both state types go to one handler that takes ApplicationModuleSelectedState, so
            // project and portal selection behave the same.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // Exact, case-sensitive string comparison with the registered module name.
            return appModule == MallProductsConfiguratorViewModel.ApplicationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            _mainViewModel.Reset();
        }

        private void OnModuleSelectedState(ApplicationModuleSelectedState state)
        {
            _mainViewModel.Refresh();
        }
    }
}
