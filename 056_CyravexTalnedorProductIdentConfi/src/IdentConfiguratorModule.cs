/*
 * Wires the identification configurator into the application. Initialize resolves the main view
 * model, registers it with the navigation and its repair check with the repair service, then
 * subscribes to two selection states and one unselect message. Each subscription is filtered by
 * module name, so the handlers only see events for this module. Active and the view model's
 * Refresh or Reset follow those events, and Initialize must run before any of them, because both
 * handlers use the view model it sets.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.IdentConfigurator
{
    /// <summary>
    /// Prism module of the identification configurator: registers its main view model with the
    /// navigation and its repair of older saved solutions; the view model is refreshed when the
    /// module is selected in a project or in the portal and reset when it is left.
    /// </summary>
    public class IdentConfiguratorModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ISolutionGraphRepairService _solutionGraphRepairService;
        /// <summary>
        /// Null until Initialize runs; both handlers call into it.
        /// </summary>
        private IdentConfiguratorMainViewModel _mainViewModel;

        public IdentConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication, ISolutionGraphRepairService solutionGraphRepairService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _solutionGraphRepairService = solutionGraphRepairService;
        }

        /// <summary>
        /// True from a project or portal selection of this module until the next unselect message
        /// for it.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// The view model takes its services from the container.
        /// </summary>
        public void Initialize()
        {
            _mainViewModel = ServiceLocator.Current.GetInstance<IdentConfiguratorMainViewModel>();
            _navigationManager.RegisterModule(IdentConfiguratorMainViewModel.ApplikationModuleName, _mainViewModel);
            _solutionGraphRepairService.Regist(IdentConfiguratorRepairer.MustRepairSolutionGraph);

            // Both selection states share one handler, which takes their common
            // ApplicationModuleSelectedState type.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        /// <summary>
        /// Plain string equality, so the name must match exactly, case included.
        /// </summary>
        private static bool IsThisModule(string appModule)
        {
            return appModule == IdentConfiguratorMainViewModel.ApplikationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            Active = false;
            _mainViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            Active = true;
            _mainViewModel.Refresh();
        }
    }
}
