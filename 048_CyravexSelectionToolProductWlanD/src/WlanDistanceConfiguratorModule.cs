/*
 * Builds a WLAN distance configurator view model and gives it two delegates instead of fixed
 * objects: one that creates a fresh configurator core and one that returns the currently selected
 * device. Because these are delegates, each core and device lookup happens when the view model
 * calls them, not when the module starts. Shared metadata is built once in the constructor and
 * used by every core's factory and by the view model. Initialize registers the view model under
 * its module name and subscribes handlers filtered by that name. A project or portal selection
 * state triggers Refresh, and an unselection message triggers Reset.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator
{
    /// <summary>
    /// Prism module of the WLAN distance configurator: registers its view model with the navigation
    /// and builds a new core for the selected device on every refresh. The choice is stored on that
    /// device.
    /// </summary>
    public class WlanDistanceConfiguratorModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ITextAppComponent _textAppComponent;
        private readonly ICommercialService _commercialService;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IDialogService _dialogService;
        private readonly ILogger _logger;
        private readonly IUserSelectionService _userSelectionService;
        /// <summary>
        /// Created once and shared by every calculator factory that CreateCore builds and by the
        /// view model.
        /// </summary>
        private readonly WlanDistanceConfiguratorMetaInfos _metaInfos;
        /// <summary>
        /// Assigned in Initialize before the subscriptions that use it are made.
        /// </summary>
        private WlanDistanceConfiguratorMainViewModel _mainViewModel;

        public WlanDistanceConfiguratorModule(
            INavigationManager navigationManager,
            IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication,
            IStateMachineClientBusiness businessStateMachineClient,
            ISolutionGraph solutionGraph,
            ILocaleAppComponent localeAppComponent,
            IChangeTrackingService changeTrackingService,
            ITextAppComponent textAppComponent,
            IProductService productService,
            ICommercialService commercialService,
            IDialogService dialogService,
            IInfoWaitingPopUpService waitingPopUpService,
            IPrintingService printingService,
            ILogger logger,
            IUserSelectionService userSelectionService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _businessStateMachineClient = businessStateMachineClient;
            _changeTrackingService = changeTrackingService;
            _textAppComponent = textAppComponent;
            _commercialService = commercialService;
            _waitingPopUpService = waitingPopUpService;
            _localeAppComponent = localeAppComponent;
            _dialogService = dialogService;
            _logger = logger;
            _userSelectionService = userSelectionService;
            // The solution graph, product service and printing service are used only here, through
            // the meta infos.
            _metaInfos = new WlanDistanceConfiguratorMetaInfos(solutionGraph, productService, localeAppComponent, logger, dialogService, printingService);
        }

        public bool Active { get; private set; }

        /// <summary>
        /// The selections are loaded from and saved on the selected device.
        /// </summary>
        private IUserSelectionConfiguratorCore CreateCore()
        {
            // May be null; it is handed to the persistence manager without a check.
            var device = GetSelectedDevice();
            // One factory instance fills two constructor parameters of the core below.
            var factory = new WlanDistanceCalculatorFactory(_metaInfos);
            // Ties loading and saving to this device, so each new core reads and writes the
            // selection of whichever device was selected when it was created.
            var persistenceManager = UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, device, _userSelectionService);

            // A new core on every call with nothing cached; after a device change, the next call
            // works on the new device.
            return new UserSelectionConfiguratorCore(persistenceManager, _changeTrackingService, factory, factory, _textAppComponent,
                _commercialService, _waitingPopUpService, _localeAppComponent, _dialogService, _userSelectionService);
        }

        /// <summary>
        /// Null when the business state holds no selected device.
        /// </summary>
        private Device GetSelectedDevice()
        {
            // For any other state type, 'as' gives null and '?.' returns null instead of throwing;
            // a null current state also gives null.
            return (_businessStateMachineClient.GetCurrentState() as DevicesSelectedState)?.Device;
        }

        public void Initialize()
        {
            // CreateCore and GetSelectedDevice are passed as method groups, so the view model
            // calls them later.
            _mainViewModel = new WlanDistanceConfiguratorMainViewModel(CreateCore, GetSelectedDevice, _metaInfos, _userSelectionService);
            _navigationManager.RegisterModule(WlanDistanceConfiguratorMainViewModel.ApplikationModuleName, _mainViewModel);

            // The predicate drops states for any other module before the handler runs.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            // Portal selection shares the project handler through the common
            // ApplicationModuleSelectedState parameter.
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            // Unselection comes from the messenger rather than the state machine and is filtered
            // by the same name.
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // Exact, case-sensitive match; a null name never matches.
            return appModule == WlanDistanceConfiguratorMainViewModel.ApplikationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            _mainViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // The state is not read; Refresh relies on the view model's delegates to fetch the
            // device and build a core.
            _mainViewModel.Refresh();
        }
    }
}
