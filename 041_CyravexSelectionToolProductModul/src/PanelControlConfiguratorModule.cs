/*
 * Plugs the panel control configurator into the application with its own module name and no print
 * providers. Initialize must run first, because it creates the view model that the selection
 * handlers refresh and reset. Active becomes true on a project or portal selection and false on an
 * unselect message.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2
{
    /// <summary>
    /// Prism module of the panel control configurator, the modular device configurator's master
    /// view model under "PanelControlConfigurator" (control elements of IPC panels): registered with
    /// the navigation, refreshed when the module is selected in a project or in the portal and
    /// reset when it is left.
    /// </summary>
    public class PanelControlConfiguratorModule : IActivatableModule
    {
        /// <summary>
        /// Passed to MasterViewModel and used as the navigation key and as the filter for every
        /// state and message subscription.
        /// </summary>
        public const string ApplicationModuleName = "PanelControlConfigurator";

        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// Null until Initialize runs; the handlers rely on Initialize having run.
        /// </summary>
        private MasterViewModel _masterViewModel;

        public PanelControlConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            _masterViewModel = new MasterViewModel(ApplicationModuleName);
            _navigationManager.RegisterModule(ApplicationModuleName, _masterViewModel);

            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // An ordinal comparison; a null name never matches.
            return appModule == ApplicationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            Active = false;
            _masterViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // Active is set before Refresh, so it already reads true while the view model
            // refreshes.
            Active = true;
            _masterViewModel.Refresh();
        }
    }
}
