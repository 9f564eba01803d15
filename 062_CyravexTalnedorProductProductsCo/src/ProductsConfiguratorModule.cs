/*
 * Plugs the products configurator into the host application as an activatable module. The
 * constructor stores the injected services and bundles most of them into one shared
 * ProductsConfiguratorMetaInfos. Initialize then builds the main view model, registers it under
 * its module name and subscribes to module selection and unselection. The view model receives
 * CreateCore and GetSelectedDevice as delegates, so the device and the configurator core are
 * looked up each time the view model calls them, not when the module starts. Selecting this module
 * in a project or portal refreshes the view model, and an unselected message resets it, so
 * Initialize must run before those events arrive.
 */
using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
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
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Talnedor.Product.ProductsConfigurator.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.ProductsConfigurator
{
    public class ProductsConfiguratorModule : IActivatableModule
    {
        #region Private Memeber

        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Shared with every factory created here and with the main view model, which writes the
        /// current device into it on each refresh.
        /// </summary>
        private readonly ProductsConfiguratorMetaInfos _metaInfos;
        private readonly INavigationManager _navigationManager;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ITextAppComponent _textAppComponent;
        private readonly Cyravex.Talnedor.Base.UserSelection.Engine.Core.IUserSelectionService _userSelectionService;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;
        /// <summary>
        /// Created in Initialize, so it stays null until then.
        /// </summary>
        private ProductsConfiguratorMainViewModel _mainViewModel;

        #endregion


        #region Constructors and Destructors

        public ProductsConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IChangeTrackingService changeTrackingService,
            ITextAppComponent textAppComponent, ISolutionGraph solutionGraph, ICommercialService commercialService,
            IInfoWaitingPopUpService waitingPopUpService,
            IProductService productService, ILocaleAppComponent localeAppComponent, IDialogService dialogService,
            IStateMachineClientApplication stateMachineClientApplication,
            IStateMachineClientBusiness stateMachineClientBusiness, ILogger logger,
            Cyravex.Talnedor.Base.UserSelection.Engine.Core.IUserSelectionService userSelectionService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _changeTrackingService = changeTrackingService;
            _textAppComponent = textAppComponent;
            _solutionGraph = solutionGraph;
            _commercialService = commercialService;
            _waitingPopUpService = waitingPopUpService;
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _dialogService = dialogService;
            _stateMachineClientApplication = stateMachineClientApplication;
            _businessStateMachineClient = stateMachineClientBusiness;
            _logger = logger;
            _userSelectionService = userSelectionService;

            // Built last because CreateMetaInfos reads the fields assigned above; calling it
            // earlier would put null services into the meta infos.
            _metaInfos = CreateMetaInfos();
        }

        #endregion


        #region Properties

        public bool Active { get; private set; }

        #endregion


        #region Public Methods and Operators

        public void Initialize()
        {
            // Passing method groups rather than their results lets the view model ask for the
            // current device and a fresh core at refresh time.
            _mainViewModel = new ProductsConfiguratorMainViewModel(CreateCore, GetSelectedDevice, _metaInfos,
                _userSelectionService);
            _navigationManager.RegisterModule(ProductsConfiguratorMainViewModel.ApplikationModuleName, _mainViewModel);

            // Project and portal selection states both go to the same handler, and the filter
            // passes only states whose AppModule equals this module's name.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState,
                state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState,
                state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                message => IsThisModule(message.AppModule));
        }

        #endregion


        #region Methods

        /// <summary>
        /// Builds a new configurator core for the device in the current business state. The device
        /// picks the factory, and a persistence manager is created for that device. MobilePanel2nd
        /// devices also get their catalog MLFB set. The factory instance is then passed twice to
        /// the core, filling two of its constructor parameters. Throws ArgumentNullException when
        /// the current state carries no device.
        /// </summary>
        private IUserSelectionConfiguratorCore CreateCore()
        {
            var device = GetSelectedDevice();
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            var factory = CreateFactory(device);

            var persistenceManager =
                UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, device, _userSelectionService);
            SetMlfbsToKeepFromCatalog(device, persistenceManager);
            return new UserSelectionConfiguratorCore(persistenceManager, _changeTrackingService, factory, factory,
                _textAppComponent, _commercialService, _waitingPopUpService, _localeAppComponent, _dialogService,
                _userSelectionService);
        }

        /// <summary>
        /// Maps the device type id to its factory by exact, case-sensitive string comparison. For
        /// example, "OpenDevelopmentKit" returns an OpenDevelopmentKitConfiguratorFactory, while
        /// any other id outside the three listed throws ProductsConfiguratorException naming that
        /// id. ProductsConfiguratorMainViewModel.GetPages matches the same three ids, so a new
        /// device type needs a branch in both places.
        /// </summary>
        private ProductsConfiguratorFactory CreateFactory(Device device)
        {
            if (device.DeviceTypeId == "MobilePanel2nd")
            {
                return new MobilePanel2NdConfiguratorFactory(_metaInfos);
            }
            if (device.DeviceTypeId == "S7_1500_Software_Controller")
            {
                return new SoftwareControllerConfiguratorFactory(_metaInfos);
            }
            if (device.DeviceTypeId == "OpenDevelopmentKit")
            {
                return new OpenDevelopmentKitConfiguratorFactory(_metaInfos);
            }
            throw new ProductsConfiguratorException(string.Format("DeviceType {0} is not supported.",device.DeviceTypeId));
        }

        private ProductsConfiguratorMetaInfos CreateMetaInfos()
        {
            return new ProductsConfiguratorMetaInfos(_solutionGraph, _productService, _localeAppComponent,
                _textAppComponent,
                _stateMachineClientApplication, _businessStateMachineClient, _changeTrackingService, _logger);
        }

        /// <summary>
        /// Returns null when the current business state is not a DevicesSelectedState, because the
        /// as cast yields null and the conditional access stops there.
        /// </summary>
        private Device GetSelectedDevice()
        {
            return (_businessStateMachineClient.GetCurrentState() as DevicesSelectedState)?.Device;
        }

        private static bool IsThisModule(string appModule)
        {
            // Exact match against the name the main view model is registered under.
            return appModule == ProductsConfiguratorMainViewModel.ApplikationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // The subscription filter already applies this same condition, and the handler checks
            // it again before resetting.
            if (IsThisModule(message.AppModule))
            {
                _mainViewModel.Reset();
            }
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule))
            {
                return;
            }

            // The null-conditional call skips the refresh if Initialize has not yet created the
            // view model.
            _mainViewModel?.Refresh();
        }

        /// <summary>
        /// Only MobilePanel2nd devices are handled; other device types leave the persistence
        /// manager untouched.
        /// </summary>
        private void SetMlfbsToKeepFromCatalog(Device device, IUserSelectionPersistenceManager persistenceManager)
        {
            if (device.DeviceTypeId == "MobilePanel2nd")
            {
                // Takes the Mlfb of the first module the solution graph returns for the device.
                // With no modules, or a null or empty Mlfb, the method returns without setting
                // anything.
                var mlfb = _solutionGraph.GetModules(device,false).FirstOrDefault()?.Mlfb;
                if (string.IsNullOrEmpty(mlfb))
                {
                    return;
                }
                // Uses the locale component's culture as it is when the core is being built.
                persistenceManager.SetMlfbsToKeepFromCatalog(_productService, _solutionGraph,_localeAppComponent.CurrentCulture, mlfb);
            }
        }

        #endregion

    }
}
