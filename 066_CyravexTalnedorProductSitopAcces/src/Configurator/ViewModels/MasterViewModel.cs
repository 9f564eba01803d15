/*
 * Main view model of the accessory configurator. It pulls its services from the global service
 * locator when it is constructed. Each Refresh works out which device is selected in the business
 * state machine, builds a new configurator core around that device and passes the core to the base
 * class. The ServiceWrapper built during Refresh is shared with the redundancy and selectivity
 * pages. GetPages reads the Core property and that wrapper, so the pages get the objects assigned
 * by the latest Refresh that found a device.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels
{
    public class MasterViewModel : UserSelectionConfiguratorMainViewModel
    {
        /// <summary>
        /// DefineServices sets these service fields once. The exception is _serviceWrapper, which
        /// Refresh replaces on every call that finds a device.
        /// </summary>
        private IStateMachineClientBusiness _businessStateMachineClient;
        private IChangeTrackingService _changeTracking;
        private ICommercialService _commercialService;
        private IDialogService _dialogService;
        private IGroupService _groupService;
        private IInfoWaitingPopUpService _infoWaitingPopupService;
        private ILocaleAppComponent _localAppComponent;
        private ILogger _logger;
        private IPopupService _popupService;
        private IProductService _productService;
        private ServiceWrapper _serviceWrapper;
        private ISolutionGraph _solutionGraph;
        private ITextAppComponent _textAppComponent;

        public MasterViewModel(string moduleNameId, IUserSelectionService userSelectionService) : base(moduleNameId, userSelectionService)
        {
            DefineServices();
        }

        public IUserSelectionConfiguratorCore Core { get; private set; }

        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            // Without a current locator, every service field is left null.
            if (serviceLocator == null) return;
            _businessStateMachineClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _changeTracking = serviceLocator.GetInstance<IChangeTrackingService>();
            _logger = serviceLocator.GetInstance<ILogger>();
            _textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _infoWaitingPopupService = serviceLocator.GetInstance<IInfoWaitingPopUpService>();
            _localAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _dialogService = serviceLocator.GetInstance<IDialogService>();
            _productService = serviceLocator.GetInstance<IProductService>();
            _popupService = serviceLocator.GetInstance<IPopupService>();
            _groupService = serviceLocator.GetInstance<IGroupService>();
        }

        /// <summary>
        /// Because this is an iterator, the page view models are created only when the result is
        /// enumerated, and Core and _serviceWrapper are read at that moment rather than when
        /// GetPages is called. The core argument is used only to look up page models by name.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            yield return new RedundancyPageViewModel(Core, core.GetPage("Redundancy"), _serviceWrapper);
            yield return new SelectivityPageViewModel(Core, core.GetPage("Selectivity"), _serviceWrapper);
            yield return new OverviewPageViewModel(Core, _solutionGraph);
        }

        private Device GetSelectedDevice()
        {
            var currentState = _businessStateMachineClient.GetCurrentState();
            if (currentState is DevicesSelectedState currentDevicesSelectedState)
            {
                return currentDevicesSelectedState.Device;
            }

            // try to find the last selected device    
            var deviceSelectedState = _businessStateMachineClient.GetState<DevicesSelectedState>();
            if (deviceSelectedState != null && _solutionGraph.ExistsIdentifiable(deviceSelectedState.Device))
            {
                return deviceSelectedState.Device;
            }

            return null;
        }

        public override void Refresh()
        {
            base.Refresh();

            var selectedDevice = GetSelectedDevice();
            // With no device, the view is marked loaded but flagged as having no current
            // identifiable, and Core is left as it was.
            if (selectedDevice == null)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            var currentDevice = GetSelectedDevice();
            _serviceWrapper = new ServiceWrapper(currentDevice, _popupService, _productService, _textAppComponent)
            {
                GlobalSolutionGraph = _solutionGraph,
                GroupService = _groupService
            };

            var configuratorFactory = new SitopAccessoryConfiguratorFactory(_serviceWrapper);
            var persistenceManager = new SitopAccessoryPersistenceManager(_logger, currentDevice, UserSelectionService);

            // The MLFBs to keep are the articles for this device type that belong to the
            // PowerSupply group, plus the current-edition members of the RedundancyModule group
            // for the device's product type.
            var powerSupplies = _productService.GetArticlesForDeviceType(currentDevice.DeviceTypeId).Where(item => _productService.IsMemberOfArticleGroup(item, "PowerSupply")).ToList();
            persistenceManager.SetMlfbsToKeep(powerSupplies.Concat(_productService.GetArticleGroupMembers(currentDevice.ProductType, EditionsFilterMode.CurrentEdition, "RedundancyModule")));

            var modelInitializer = new SitopAccessoryModelInitializer();
            Core = new UserSelectionConfiguratorCore(
                persistenceManager, _changeTracking, configuratorFactory, modelInitializer,
                _textAppComponent, _commercialService, _infoWaitingPopupService, _localAppComponent, _dialogService, UserSelectionService);

            // Reset runs after the new Core is assigned and before Loaded is set and Refresh(Core)
            // hands the core to the base class.
            Reset();

            Loaded = true;

            Refresh(Core);
        }
    }
}
