/*
 * Plugs the configurator into the application. Initialize creates the master view model and
 * registers it with navigation under the "SitopAccessoryConfigurator" name. It also registers the
 * accessory repairer with the solution graph repair service. It then subscribes to the project and
 * portal selection states to refresh the view model, and to the unselected message to reset it,
 * with filters that pass only events for this module. Initialize must run before any handler
 * fires, since the handlers use the view model it creates.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Helper;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.SelectionTool.Message;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator
{
    public class SitopAccessoryConfiguratorModule : IActivatableModule
    {
        public bool Active { get; private set; }

        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IUserSelectionService _userSelectionService;
        private readonly ISolutionGraphRepairService _solutionGraphRepairService;
        private MasterViewModel _mainViewModel;

        public SitopAccessoryConfiguratorModule(INavigationManager navigationManager,
            IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication,
            IUserSelectionService userSelectionService,
            ISolutionGraphRepairService solutionGraphRepairService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _userSelectionService = userSelectionService;
            _solutionGraphRepairService = solutionGraphRepairService;
        }

        public void Initialize()
        {
            _mainViewModel = new MasterViewModel("SitopAccessoryConfigurator", _userSelectionService);
            _navigationManager.RegisterModule("SitopAccessoryConfigurator", _mainViewModel);
            // Passes the repairer's method as a delegate; the repair service decides when to call
            // it and whether to run the returned action.
            _solutionGraphRepairService.Regist(SitopAccessoryRepairer.MustRepairSolutionGraph);

            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState,
                state => IsThisModule(state.AppModule));

            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState,
                state => IsThisModule(state.AppModule));

            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        /// <summary>
        /// Matches by exact, case-sensitive comparison with the module name used at registration.
        /// </summary>
        private static bool IsThisModule(string appModule)
        {
            return appModule == "SitopAccessoryConfigurator";
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // Checks the module again even though the subscription filter already does, so a
            // direct call with another module's message does nothing.
            if (!IsThisModule(message.AppModule)) return;

            _mainViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // Both selection states share this handler, which only refreshes the existing view
            // model.
            if (!IsThisModule(state.AppModule)) return;

            _mainViewModel.Refresh();
        }
    }
}
