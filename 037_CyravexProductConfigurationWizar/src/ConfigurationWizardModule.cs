using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Product.ConfigurationWizard.ViewModels;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizard
{
    /// <summary>
    /// Prism module of the configuration wizard: registers its master view model with the
    /// navigation under the wizard service's application name ("ConfigurationWizard"); the view
    /// model is refreshed for the selected object when the module is selected in a project or in
    /// the portal and reset when it is left.
    /// </summary>
    public class ConfigurationWizardModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private MasterViewModel _masterViewModel;

        public ConfigurationWizardModule(INavigationManager navigationManager, IMessenger messenger,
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
            _navigationManager.RegisterModule(_masterViewModel.ModuleNameId, _masterViewModel);

            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private bool IsThisModule(string appModule)
        {
            return appModule == _masterViewModel.ModuleNameId;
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
