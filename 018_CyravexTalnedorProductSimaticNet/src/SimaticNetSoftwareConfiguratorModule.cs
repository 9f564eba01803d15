/*
 * Connects the software configurator to the host application. It registers a main view model with
 * the navigation manager and routes module selection and unselection events to that view model.
 * The view model gets CreateCore and GetSelectedDevice as delegates, so each refresh reads the
 * business state machine at that moment and builds a fresh core around the device it finds. One
 * meta-info object, built in the constructor, carries the graph, locale, state-machine and product
 * services into every factory. Initialize must run before any event arrives, because it creates
 * the view model and only then subscribes the handlers that use it.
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
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator
{
    public class SimaticNetSoftwareConfiguratorModule : IActivatableModule
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        private readonly ISolutionGraph _solutionGraph;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IProductService _productService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;
        private readonly ILogger _logger;
        /// <summary>
        /// This is the only field not set in the constructor, so it stays null until Initialize;
        /// that is why the selection handler calls it with a null-conditional.
        /// </summary>
        private SimaticNetSoftwareConfiguratorViewModel _mainViewModel;
        private readonly SimaticNetSoftwareConfiguratorMetaInfos _metaInfos;
        private readonly IUserSelectionService _userSelectionService;
        public bool Active { get; private set; }

        public SimaticNetSoftwareConfiguratorModule(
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
            ILogger logger,
            IUserSelectionService userSelectionService)
        { 
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _businessStateMachineClient = businessStateMachineClient;
            _solutionGraph = solutionGraph;
            _localeAppComponent = localeAppComponent;
            _changeTrackingService = changeTrackingService;
            _textAppComponent = textAppComponent;
            _productService = productService;
            _commercialService = commercialService;
            _dialogService = dialogService;
            _waitingPopUpService = waitingPopUpService;
            _logger = logger;
            _userSelectionService = userSelectionService;
            // Must stay after the assignments above: CreateMetaInfos reads the service fields, and
            // calling it earlier would pass null for each of them.
            _metaInfos = CreateMetaInfos();
        }

        /// <summary>
        /// Builds a new core on every call. The one factory instance is passed for two of the
        /// core's parameters. A device whose type is not SimaticNetSoftware makes CreateFactory
        /// throw, so this method throws as well.
        /// </summary>
        private IUserSelectionConfiguratorCore CreateCore()
        {
            var device = GetSelectedDevice();

            var factory = CreateFactory(device);
            return new UserSelectionConfiguratorCore(UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, device, _userSelectionService), _changeTrackingService, factory, factory, _textAppComponent, _commercialService, _waitingPopUpService, _localeAppComponent, _dialogService, _userSelectionService);
        }

        private SimaticNetSoftwareConfiguratorFactory CreateFactory(Device device)
        {
            // Only the exact id SimaticNetSoftware is accepted. Any other id, including another
            // industrial-communication type that GetSelectedDevice can return from stored state,
            // raises the exception with that id in its message.
            if (device.DeviceTypeId == "SimaticNetSoftware")
            {
                return new SimaticNetSoftwareConfiguratorFactory(_metaInfos);
            }
            throw new SimaticNetSoftwareConfiguratorException("DeviceType " + device.DeviceTypeId + " is not supported.");

        }

        private SimaticNetSoftwareConfiguratorMetaInfos CreateMetaInfos()
        {
            return new SimaticNetSoftwareConfiguratorMetaInfos(_solutionGraph, _localeAppComponent, _stateMachineClientApplication,
                _businessStateMachineClient,_productService);
        }

        /// <summary>
        /// Resolves the device in two steps and returns null when neither applies. The first step
        /// takes the current state if it is a DevicesSelectedState for a SimaticNetSoftware device.
        /// The second takes the stored DevicesSelectedState, but only if its device still exists in
        /// the solution graph and its type is one of the industrial-communication types.
        /// </summary>
        private Device GetSelectedDevice()
        {
            var deviceState = _businessStateMachineClient.GetCurrentState() as DevicesSelectedState;

            if (null != deviceState && deviceState.Device.DeviceTypeId == "SimaticNetSoftware")
            {
                return deviceState.Device;
            }

            var storedDeviceState = _businessStateMachineClient.GetState<DevicesSelectedState>();
            if (null != storedDeviceState && _solutionGraph.ExistsIdentifiable(storedDeviceState.Device) && DeviceTypes.IndustrialCommunication.GetAll().Contains(storedDeviceState.Device.DeviceTypeId))
            {
                return storedDeviceState.Device;
            }

            return null;
        }

        public void Initialize()
        {
            // The view model is created and registered before the subscriptions below, so by the
            // time any handler can fire, _mainViewModel has been set.
            _mainViewModel = new SimaticNetSoftwareConfiguratorViewModel(CreateCore, GetSelectedDevice, _userSelectionService);
            _navigationManager.RegisterModule(SimaticNetSoftwareConfiguratorViewModel.ApplicationModuleName, _mainViewModel);

            // Project and portal selection lead to the same refresh. The filter lambda keeps other
            // modules' states away, and the handler checks the module name again.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));

            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));

        }

        private static bool IsThisModule(string appModule)
        {
            return appModule == "SimaticNetSoftwareConfigurator";
        }

        /// <summary>
        /// Reset is called without a null check because it relies on Initialize having set
        /// _mainViewModel before subscribing.
        /// </summary>
        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            if (IsThisModule(message.AppModule))
            { 
                _mainViewModel.Reset();
            }
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            if (!IsThisModule(state.AppModule)) return;
            _mainViewModel?.Refresh();
        }
    }
}
