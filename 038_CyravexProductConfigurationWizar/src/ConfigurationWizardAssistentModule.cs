using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Product.ConfigurationWizardAssistent.ViewModels;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizardAssistent
{
    /// <summary>
    /// Prism module of the configuration wizard assistent (the device type selection by filter
    /// categories): registers its master view model with the navigation under
    /// "ConfigurationWizardAssistent"; the view model is refreshed for the selected object when the
    /// module is selected in a project or in the portal and reset when it is left.
    /// </summary>
    public class ConfigurationWizardAssistentModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private MasterViewModel _masterViewModel;

        public ConfigurationWizardAssistentModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public bool Active { get; private set; }

        /// <summary>
        /// The view model takes its services from the container.
        /// </summary>
        public void Initialize()
        {
            _masterViewModel = ServiceLocator.Current.GetInstance<MasterViewModel>();
            _navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            return appModule == MasterViewModel.ApplikationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            Active = false;
            _masterViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            Active = true;
            _masterViewModel.Refresh();
        }
    }
}
