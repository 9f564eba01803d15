/*
 * Puts the plant configurator's main view model under one module name in navigation, then sends
 * notifications for that name to the view model. The constructor only stores the navigation,
 * messenger and state machine clients and packs every other service into one ServiceWrapper.
 * Initialize must run once, because it builds the view model and then subscribes the handlers that
 * use it. A project or portal selection state calls Refresh and sets Active. An unselection
 * message from the messenger clears Active and calls Reset.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.PlantConfigurator
{
    /// <summary>
    /// Wires the plant configurator into navigation and the state machine: its main view model works
    /// on the plant configuration device selected in the project and is refreshed whenever the
    /// module is selected.
    /// </summary>
    public class PlantConfiguratorModule : IActivatableModule
    {
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// Holds every service the view model needs, so the module does not keep them as separate
        /// fields.
        /// </summary>
        private readonly ServiceWrapper _wrapper;
        /// <summary>
        /// Assigned in Initialize before any subscription is made, so the handlers always find it
        /// set.
        /// </summary>
        private PlantConfiguratorMainViewModel _mainViewModel;

        public PlantConfiguratorModule(
            INavigationManager navigationManager,
            IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication,
            IStateMachineClientBusiness stateMachineClientBusiness,
            ISolutionGraph solutionGraph,
            IProductService productService,
            ITextAppComponent textAppComponent,
            ILocaleAppComponent localeAppComponent,
            IAccessoryTypeService accessoryTypeService,
            ILogger logger,
            IConfigurationWizardService configurationWizardService,
            IMlfbSearchService mlfbSearchService,
            IIpcService ipcService,
            IStatisticsService statisticsService,
            IGroupService groupService,
            IProductApplicationService productApplicationService,
            IUserSelectionService userSelectionService,
            IChangeTrackingService changeTrackingService,
            ICommercialService commercialService,
            IInfoWaitingPopUpService waitingPopUpService,
            IDialogService dialogService,
            IDeviceFactoryService deviceFactoryService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            // The wrapper takes the services in this fixed order; several of them are read back
            // from its properties in Initialize.
            _wrapper = new ServiceWrapper(productService, textAppComponent, localeAppComponent, solutionGraph, accessoryTypeService, logger,
                configurationWizardService, mlfbSearchService, ipcService, statisticsService, groupService, productApplicationService,
                stateMachineClientBusiness, userSelectionService, changeTrackingService, commercialService, waitingPopUpService, dialogService,
                deviceFactoryService);
        }

        /// <summary>
        /// False until the first matching selection state arrives, then follows select (true) and
        /// unselect (false).
        /// </summary>
        public bool Active { get; private set; }

        public void Initialize()
        {
            // The wrapper is passed whole and also through some of its own properties, as separate
            // arguments.
            _mainViewModel = new PlantConfiguratorMainViewModel(_wrapper, _wrapper.ChangeTrackingService, _wrapper.CommercialService,
                _wrapper.InfoWaitingPopUpService, _wrapper.DialogService, _wrapper.StateMachineClientBusiness, _wrapper.UserSelectionService);
            // Registered before the subscriptions, so navigation already knows the view model when
            // the first selection state arrives.
            _navigationManager.RegisterModule(PlantConfiguratorMainViewModel.ApplikationModuleName, _mainViewModel);

            // The predicate lets through only states whose AppModule equals this module's name; a
            // state for any other module never reaches the handler.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleSelectedState, state => IsThisModule(state.AppModule));
            // Portal selection shares the project handler, whose parameter is the common
            // ApplicationModuleSelectedState.
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleSelectedState, state => IsThisModule(state.AppModule));
            // Unselection arrives as a messenger message rather than as a state-machine state,
            // with the same name filter.
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // Ordinal, case-sensitive string comparison; a null AppModule gives false here.
            return appModule == PlantConfiguratorMainViewModel.ApplikationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            Active = false;
            // Active is already false when Reset runs.
            _mainViewModel.Reset();
        }

        private void OnModuleSelectedState(ApplicationModuleSelectedState state)
        {
            // The state argument is not read; the subscription filter has already matched the
            // module.
            Active = true;
            _mainViewModel.Refresh();
        }
    }
}
