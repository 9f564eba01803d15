/*
 * Sets up six selectable pages of software connections. Initialize runs one setup method per page.
 * Each setup method creates the page's view model, registers it with the navigation manager under
 * a string key, and subscribes to two things filtered by that key: selection through the state
 * machine and unselection through the messenger. When a page is selected in the project or in the
 * portal, its view model is refreshed. When an unselection message names the page, its view model
 * is reset. Each key string appears in its setup method and in the matching handlers, so renaming
 * a page means changing every occurrence together.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Product.SoftwareConnections
{
    public class SoftwareConnectionsModule : IActivatableModule
    {
        #region Private Fields

        /// <summary>
        /// Injected services, kept so that Initialize can register pages and make subscriptions
        /// long after construction.
        /// </summary>
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachine;
        /// <summary>
        /// The page view models stay null until Initialize runs. Each setup method assigns its
        /// field before it subscribes, so by the time any handler can fire, its field is set.
        /// </summary>
        private BaseMasterViewModel _automationSoftwareViewModel;
        private BaseMasterViewModel _engineeringSoftwareViewModel;
        private BaseMasterViewModel _fieldPgViewModel;
        private BaseMasterViewModel _generalConnectionsViewModel;
        private BaseMasterViewModel _runtimeSoftwareViewModel;
        private SinemaRemoteConnectViewModel _sinemaRemoteConnectViewModel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Only stores the services. Nothing is registered or subscribed until Initialize is
        /// called, so no selection or unselection reaches this module before then.
        /// </summary>
        public SoftwareConnectionsModule(INavigationManager navigationManager, IMessenger messenger, IStateMachineClientApplication stateMachineClientApplication)
        {
            _navigationManager = navigationManager;
            _stateMachine = stateMachineClientApplication;
            _messenger = messenger;
        }

        #endregion

        #region Public Properties

        public bool Active { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Each setup method touches only its own field and key. The call order therefore only
        /// decides the order in which pages are registered and subscriptions are made.
        /// </summary>
        public void Initialize()
        {
            InitializeAutomationSoftware();
            InitializeEngineeringSoftware();
            InitializeGeneralConnections();
            InitializeRuntimeSoftware();
            InitializeFieldPg();
            InitializeSinemaRemoteConnect();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The project selection state and the portal selection state share one handler. The lambda
        /// filter lets through only states whose AppModule equals this page's key.
        /// </summary>
        private void InitializeSinemaRemoteConnect()
        {
            _sinemaRemoteConnectViewModel = new SinemaRemoteConnectViewModel();
            // This key must match the string used in the filters below and in both Sinema
            // handlers, or selection will never reach this view model.
            _navigationManager.RegisterModule("SinemaRemoteConnect", _sinemaRemoteConnectViewModel);

            _stateMachine.Subscribe<ModuleInProjectSelectedState>(OnSinemaSelectedState, state => { return IsThisModule(state.AppModule, "SinemaRemoteConnect"); });
            _stateMachine.Subscribe<ModuleInPortalSelectedState>(OnSinemaSelectedState, state => { return IsThisModule(state.AppModule, "SinemaRemoteConnect"); });
            // Unselection arrives as a messenger message rather than as a state, so it is
            // subscribed on the messenger with the same key filter.
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnSinemaUnselectedState, message => IsThisModule(message.AppModule, "SinemaRemoteConnect"));
        }

        private void InitializeAutomationSoftware()
        {
            _automationSoftwareViewModel = new AutomationSoftwareViewModel();
            _navigationManager.RegisterModule("AutomationSoftwareConnections", _automationSoftwareViewModel);

            // The same handler serves project and portal selection, so either way of opening the
            // page refreshes the automation view model.
            _stateMachine.Subscribe<ModuleInProjectSelectedState>(OnAutomationSelectedState, state => IsThisModule(state.AppModule, "AutomationSoftwareConnections"));
            _stateMachine.Subscribe<ModuleInPortalSelectedState>(OnAutomationSelectedState, state => IsThisModule(state.AppModule, "AutomationSoftwareConnections"));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAutomationUnselectedState, message => IsThisModule(message.AppModule, "AutomationSoftwareConnections"));
        }

        private void InitializeEngineeringSoftware()
        {
            _engineeringSoftwareViewModel = new EngineeringSoftwareViewModel();
            _navigationManager.RegisterModule("EngineeringSoftwareConnections", _engineeringSoftwareViewModel);

            _stateMachine.Subscribe<ModuleInProjectSelectedState>(OnEngineeringSelectedState, state => IsThisModule(state.AppModule, "EngineeringSoftwareConnections"));
            _stateMachine.Subscribe<ModuleInPortalSelectedState>(OnEngineeringSelectedState, state => IsThisModule(state.AppModule, "EngineeringSoftwareConnections"));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnEngineeringUnselectedState, message => IsThisModule(message.AppModule, "EngineeringSoftwareConnections"));
        }

        private void InitializeFieldPg()
        {
            _fieldPgViewModel = new FieldPgViewModel();
            _navigationManager.RegisterModule("FieldPg", _fieldPgViewModel);

            // The FieldPg key is used for registration, for both state filters, for the message
            // filter and in both FieldPg handlers.
            _stateMachine.Subscribe<ModuleInProjectSelectedState>(OnFieldPgSelectedState, state => IsThisModule(state.AppModule, "FieldPg"));
            _stateMachine.Subscribe<ModuleInPortalSelectedState>(OnFieldPgSelectedState, state => IsThisModule(state.AppModule, "FieldPg"));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnFieldPgUnselectedState, message => IsThisModule(message.AppModule, "FieldPg"));
        }

        private void InitializeGeneralConnections()
        {
            _generalConnectionsViewModel = new GeneralConnectionsViewModel();
            _navigationManager.RegisterModule("GeneralConnections", _generalConnectionsViewModel);

            _stateMachine.Subscribe<ModuleInProjectSelectedState>(OnGeneralConnectionsSelectedState, state => IsThisModule(state.AppModule, "GeneralConnections"));
            _stateMachine.Subscribe<ModuleInPortalSelectedState>(OnGeneralConnectionsSelectedState, state => IsThisModule(state.AppModule, "GeneralConnections"));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnGeneralConnectionsUnselectedState, message => IsThisModule(message.AppModule, "GeneralConnections"));
        }

        private void InitializeRuntimeSoftware()
        {
            _runtimeSoftwareViewModel = new RuntimeSoftwareViewModel();
            _navigationManager.RegisterModule("RuntimeSoftwareConnections", _runtimeSoftwareViewModel);

            _stateMachine.Subscribe<ModuleInProjectSelectedState>(OnRuntimeSelectedState, state => IsThisModule(state.AppModule, "RuntimeSoftwareConnections"));
            _stateMachine.Subscribe<ModuleInPortalSelectedState>(OnRuntimeSelectedState, state => IsThisModule(state.AppModule, "RuntimeSoftwareConnections"));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnRuntimeUnselectedState, message => IsThisModule(message.AppModule, "RuntimeSoftwareConnections"));
        }

        /// <summary>
        /// Plain ordinal, case-sensitive string equality. The keys passed here are non-null
        /// literals, so a null appModule compares unequal and is treated as another module.
        /// </summary>
        private static bool IsThisModule(string appModule, string thisAppModule) => appModule == thisAppModule;

        #region State machine

        /// <summary>
        /// Repeats the key check already made by the subscription filter, so the handler does
        /// nothing if it is ever called for another module. The null-conditional call skips Refresh
        /// while the field is still null.
        /// </summary>
        private void OnAutomationSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule, "AutomationSoftwareConnections"))
            {
                return;
            }

            _automationSoftwareViewModel?.Refresh();
        }

        /// <summary>
        /// Refreshes the Sinema view model only when the selected module's key is
        /// SinemaRemoteConnect.
        /// </summary>
        private void OnSinemaSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule, "SinemaRemoteConnect"))
            {
                return;
            }

            _sinemaRemoteConnectViewModel?.Refresh();
        }

        /// <summary>
        /// Resets the automation view model when the unselection message names its key. No null
        /// check is needed, because the field is assigned before this subscription exists.
        /// </summary>
        private void OnAutomationUnselectedState(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule, "AutomationSoftwareConnections"))
            {
                _automationSoftwareViewModel.Reset();
            }
        }

        /// <summary>
        /// Same pattern as the automation handler: the key check guards a Reset on a field that was
        /// set before subscribing.
        /// </summary>
        private void OnSinemaUnselectedState(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule, "SinemaRemoteConnect"))
            {
                _sinemaRemoteConnectViewModel.Reset();
            }
        }

        /// <summary>
        /// Selection of the engineering page, from either the project or the portal state,
        /// refreshes its view model.
        /// </summary>
        private void OnEngineeringSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule, "EngineeringSoftwareConnections"))
            {
                return;
            }

            _engineeringSoftwareViewModel?.Refresh();
        }

        private void OnEngineeringUnselectedState(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule, "EngineeringSoftwareConnections"))
            {
                _engineeringSoftwareViewModel.Reset();
            }
        }

        /// <summary>
        /// The FieldPg page follows the same refresh-on-select rule, keyed by the FieldPg string.
        /// </summary>
        private void OnFieldPgSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule, "FieldPg"))
            {
                return;
            }

            _fieldPgViewModel?.Refresh();
        }

        private void OnFieldPgUnselectedState(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule, "FieldPg"))
            {
                _fieldPgViewModel.Reset();
            }
        }

        /// <summary>
        /// The general connections page is refreshed only when the key in the state equals
        /// GeneralConnections exactly, including case.
        /// </summary>
        private void OnGeneralConnectionsSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule, "GeneralConnections"))
            {
                return;
            }

            _generalConnectionsViewModel?.Refresh();
        }

        private void OnGeneralConnectionsUnselectedState(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule, "GeneralConnections"))
            {
                _generalConnectionsViewModel.Reset();
            }
        }

        /// <summary>
        /// The runtime page uses the key RuntimeSoftwareConnections, which must match the one used
        /// at registration.
        /// </summary>
        private void OnRuntimeSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule, "RuntimeSoftwareConnections"))
            {
                return;
            }

            _runtimeSoftwareViewModel?.Refresh();
        }

        /// <summary>
        /// Resets the runtime view model on an unselection message for its key; messages for other
        /// modules are ignored.
        /// </summary>
        private void OnRuntimeUnselectedState(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule, "RuntimeSoftwareConnections"))
            {
                _runtimeSoftwareViewModel.Reset();
            }
        }

        #endregion

        #endregion
    }
}
