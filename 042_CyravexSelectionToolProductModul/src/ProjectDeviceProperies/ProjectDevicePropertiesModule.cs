/*
 * Wires a properties page into navigation and keeps its view model in step with application state.
 * The constructor pulls the state machine client and the printing service from the service locator
 * and attaches a project print provider and a device print provider. Initialize then creates the
 * master view model, registers it under "ProjectDeviceProperties" and subscribes to two selection
 * states and to the unselect message, each filtered on that module name. Selecting the module
 * refreshes the view model and unselecting it resets it. Initialize must run before any of these
 * notifications arrive, because the handlers use the view model it creates.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Printing;
using Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.ViewModels;
using Cyravex.State;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies
{
    public class ProjectDevicePropertiesModule : IActivatableModule
    {
        #region Fields
        private readonly ILogger _logger;

        /// <summary>   
        /// The messenger    
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>   
        /// Manager for navigation   
        /// </summary>
        private readonly INavigationManager _navigationManager;

        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        private MasterViewModel _masterViewModel;


        #endregion

        #region Constructors

        public ProjectDevicePropertiesModule(INavigationManager navigationManager, IMessenger messenger, ILogger logger)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _logger = logger;
            // Resolved here from the service locator rather than injected; it is first used when
            // Initialize subscribes to states.
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();

            var printingService = ServiceLocator.Current.GetInstance<IPrintingService>();
            // Both providers are attached at construction, whether or not Initialize is ever
            // called.
            printingService.Manager.Attach(new ProjectPropertiesPrintProvider());
            printingService.Manager.Attach(new DevicePropertiesPrintProvider());
        }

        #endregion

        #region Properties

        public bool Active { get; private set; }

        #endregion

        #region Public Methods

        public void Initialize()
        {

            _masterViewModel = new MasterViewModel();
            // The same key is used by the subscription filters below and by the handlers' own
            // checks, so changing it means changing every occurrence.
            _navigationManager.RegisterModule("ProjectDeviceProperties", _masterViewModel);

            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState, state => state.AppModule == "ProjectDeviceProperties");
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState, state => state.AppModule == "ProjectDeviceProperties");

            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => message.AppModule == "ProjectDeviceProperties");
            
        }
        #endregion


        #region Methods

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // Repeats the subscription filter's check, so the reset happens only for this module
            // even if the handler is reached without the filter.
            if (message.AppModule == "ProjectDeviceProperties")
            {
                _masterViewModel.Reset();
            }
        }

        private void OnModuleInPortalSelectedState(ModuleInPortalSelectedState state)
        {
            RefreshViewModel(state.AppModule);
        }

        private void OnModuleInProjectSelectedState(ApplicationModuleSelectedState state)
        {
            RefreshViewModel(state.AppModule);
        }

        private void RefreshViewModel(string appModule)
        {
            if (appModule == "ProjectDeviceProperties")
            {
                _masterViewModel.Refresh();
            }
        }

        #endregion
    }
}
