/*
 * Wires the product assistant into the application. The constructor builds one AssistentModel from
 * the injected services. Initialize creates the master view model around that model, registers it
 * with the navigation, and subscribes to the application state machine and the messenger.
 * Selecting this module in a project or the portal refreshes the view model with the device family
 * and project from the business state machine, and an unselect message resets it. Initialize must
 * run before any of these callbacks fire, because they all use the view model it creates.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.SelectionTool.Product.Assistent.ViewModel;
using Cyravex.Text;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.Assistent
{
    /// <summary>
    /// Prism module of the product assistant: registers its view model with the navigation and,
    /// when the module is selected, refreshes it for the device family and project of the family
    /// selection.
    /// </summary>
    public class AssistentModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        private readonly AssistentModel _assistentModel;
        /// <summary>
        /// Null until Initialize runs; the handlers below use it without a check.
        /// </summary>
        private AssistentMasterViewModel _mainViewModel;

        public AssistentModule(
            INavigationManager navigationManager,
            IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication,
            IStateMachineClientBusiness businessStateMachineClient,
            ILogger logger,
            IProductService productService,
            IDialogService dialogService,
            IStatisticsService statisticsService,
            IDecisionGraphEvaluationService decisionGraphEvaluationService,
            ITextProvider<string> textProvider)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _businessStateMachineClient = businessStateMachineClient;
            _assistentModel = new AssistentModel(logger, productService, messenger, dialogService, statisticsService, navigationManager,
                decisionGraphEvaluationService, textProvider);
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            _mainViewModel = new AssistentMasterViewModel(_assistentModel);
            _navigationManager.RegisterModule(AssistentMasterViewModel.ApplikationModuleName, _mainViewModel);

            // Project and portal selection run the same handler, and the filter lets each
            // subscription react only to states that name this module.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // An ordinal string comparison; a null module name never matches.
            return appModule == AssistentMasterViewModel.ApplikationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            _mainViewModel.Reset();
        }

        /// <summary>
        /// Nothing is shown until a device family has been selected.
        /// </summary>
        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // The current state is used when it is a family selection; otherwise the family state
            // is fetched with GetState, and either step may give null.
            var familyState = _businessStateMachineClient.GetCurrentState() as DeviceFamilySelectedState
                              ?? _businessStateMachineClient.GetState<DeviceFamilySelectedState>();
            // Covers both a missing state and a state without a family, so Refresh is only called
            // with a device family.
            if (familyState?.DeviceFamily == null)
            {
                return;
            }

            _mainViewModel.Refresh(familyState.DeviceFamily, familyState.Project);
        }
    }
}
