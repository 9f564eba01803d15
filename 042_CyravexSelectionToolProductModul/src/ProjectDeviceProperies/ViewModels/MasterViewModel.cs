/*
 * View model for the "ProjectDeviceProperties" module. Each Refresh builds a properties presenter
 * through a factory and routes that presenter's four navigation events to other modules. Refresh
 * decides which go-to actions are offered: the 24 V configurator by edition, and the article
 * selector and configurator by the modules the product application service reports for the current
 * device. It also hands the presenter a callback that returns filtered property grid items. The
 * current device is derived from the business state machine's selection. Reset detaches and
 * disposes the presenter, and Dispose disposes it too.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.ViewModels
{
    public class MasterViewModel : ModuleViewModelBase
    {
        #region constants

        /// <summary>
        /// Passed to the base constructor as this view model's module name.
        /// </summary>
        public const string ApplikationModuleName = "ProjectDeviceProperties";

        #endregion

        #region fields

        private ILogger _logger;

        private IMessenger _messenger;

        private INavigationManager _navigationManager;

        private IProductApplicationService _productApplicationService;

        private IProductService _productService;

        private ISolutionGraph _solutionGraph;

        private IStateMachineClientApplication _stateMachineApplication;

        private IStateMachineClientBusiness _stateMachineBusiness;

        private ICommercialService _commercialService;

        private ILocaleAppComponent _localAppComponent;

        private IEditionsService _editionsService;

        /// <summary>
        /// Starts true. Refresh sets it true at its start and false only after the presenter is
        /// built and refreshed, so it stays true if that work throws.
        /// </summary>
        private bool _isAppModuleUndefine = true;

        #endregion

        #region ctors

        public MasterViewModel()
            : base(ApplikationModuleName)
        {
            DefineServices();
        }

        #endregion

        #region properties

        public bool IsAppModuleUndefine
        {
            get { return _isAppModuleUndefine; }
            set
            {
                _isAppModuleUndefine = value;
                RaisePropertyChanged(() => IsAppModuleUndefine);
            }
        }

        public IPropertiesPresenter ProjectDeviceProperties { get; private set; }

        #endregion

        #region methods

        /// <summary>
        /// If no service locator is available, every service field stays null.
        /// </summary>
        private void DefineServices()
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            _stateMachineBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _stateMachineApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
            _logger = serviceLocator.GetInstance<ILogger>();
            _messenger = serviceLocator.GetInstance<IMessenger>();
            _productService = serviceLocator.GetInstance<IProductService>();
            _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
            _productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>();
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
            _localAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            _editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
        }

        /// <summary>
        /// Clears the business state machine reference and disposes the presenter if one exists,
        /// leaving ProjectDeviceProperties null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _stateMachineBusiness = null;

            if (ProjectDeviceProperties != null)
            {
                ProjectDeviceProperties.Dispose();
            }

            ProjectDeviceProperties = null;
        }

        /// <summary>
        /// Returns null when the business state is not a SelectionState. A DevicesSelectedState
        /// supplies its Device directly.
        /// </summary>
        private Device GetCurrentDevice()
        {
            SelectionState currentState = _stateMachineBusiness.GetCurrentState() as SelectionState;
            if (null == currentState)
            {
                return null;
            }

            if (currentState is DevicesSelectedState)
            {
                return ((DevicesSelectedState) currentState).Device;
            }

            // Prefers a selected device. Otherwise it walks up the solution graph from the first
            // selected object; an empty selection yields no device.
            Device currentDevice = currentState.SelectedObjects.OfType<Device>().FirstOrDefault() ??
                                   (currentState.SelectedObjects.Any() ? _solutionGraph.GetParent<Device>(currentState.SelectedObjects.First()) : null);

            return currentDevice;
        }

        /// <summary>
        /// Passed to the presenter as its GetFilteredPropertyItems callback, so the device is
        /// resolved from the current selection at each call rather than when Refresh ran. The
        /// filter is chosen by the device type's name. The method returns null when no device is
        /// found.
        /// </summary>
        private IList<PropertyGridItem> GetFilteredPropertyItems()
        {
            Device device = GetCurrentDevice();
            if (null == device)
            {
                return null;
            }

            DeviceFamily deviceFamily = _productService.GetDeviceFamily(device.DeviceTypeId);
            IDevicePropertyFilter devicePropertiesFilter =
                DevicePropertyFilterFactory.GetDevicePropertyFilter(new DeviceType(device.DeviceTypeId, deviceFamily).Name);

            return devicePropertiesFilter.GetFilteredPropertyItems(deviceFamily, device, _productService);
        }

        /// <summary>
        /// Same lookup as the private overload, but for a device supplied by the caller, and it
        /// returns null for a null device.
        /// </summary>
        public IList<PropertyGridItem> GetFilteredPropertyItems(Device currentDevice)
        {
            if (null == currentDevice)
            {
                return null;
            }

            DeviceFamily deviceFamily = _productService.GetDeviceFamily(currentDevice.DeviceTypeId);
            IDevicePropertyFilter devicePropertiesFilter =
                DevicePropertyFilterFactory.GetDevicePropertyFilter(new DeviceType(currentDevice.DeviceTypeId, deviceFamily).Name);

            return devicePropertiesFilter.GetFilteredPropertyItems(deviceFamily, currentDevice, _productService);
        }


        /// <summary>
        /// True only when a device is found and the module names the product application service
        /// reports for it include exactly "ArticleSelector".
        /// </summary>
        private bool GetShowArticleSelector()
        {
            Device device = GetCurrentDevice();
            if (null == device)
            {
                return false;
            }

            if (_productApplicationService == null)
            {
                return false;
            }

            return _productApplicationService.GetModules(device, _solutionGraph).Any(moduleName => moduleName == "ArticleSelector");
        }

        /// <summary>
        /// True when the product application service returns a "Configurator" module for the
        /// current device.
        /// </summary>
        private bool GetShowConfigurator()
        {
            Device device = GetCurrentDevice();
            if (null == device)
            {
                return false;
            }

            if (_productApplicationService == null)
            {
                return false;
            }

            return _productApplicationService.GetModule("Configurator", device, _solutionGraph) != null;
        }

        /// <summary>
        /// Navigates to the view model registered under "ArticleSelector" by publishing
        /// GoNextTechMessage. Nothing is published when no view model is registered or it is not a
        /// ModuleViewModelBase.
        /// </summary>
        private void OnOpenArticleSelector()
        {
            ModuleViewModelBase viewModel = _navigationManager.GetViewModelForModule("ArticleSelector") as ModuleViewModelBase;
            if (viewModel == null)
            {
                return;
            }

            _messenger.Publish(new GoNextTechMessage(this, viewModel, null));
        }

        /// <summary>
        /// Navigates to "ContainerModule". A registered view model that is not a
        /// ModuleViewModelBase reaches the message as null through the as cast.
        /// </summary>
        private void OnOpenConfigurator()
        {
            ViewModelBase viewModel = _navigationManager.GetViewModelForModule("ContainerModule");
            if (viewModel == null)
            {
                return;
            }

            _messenger.Publish(new GoNextTechMessage(this, viewModel as ModuleViewModelBase, null));
        }

        /// <summary>
        /// In the portal state a view switch is published first, then the project-module selection
        /// for "Dc24VoltConfigurator" is processed. In any other state only the selection is
        /// processed.
        /// </summary>
        private void OnOpenDc24VoltConfigurator()
        {
            if (_stateMachineApplication.GetCurrentState() is ModuleInPortalSelectedState)
            {
                _messenger.Publish(new SwitchViewTechMessage(this));
            }

            _stateMachineApplication.Process(new ProjectModuleSelectedTechMessage(this, "Dc24VoltConfigurator"));
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when the "OrderList" view model is not a
        /// ModuleViewModelBase. The null check only covers a module that is not registered.
        /// </summary>
        private void OnOpenOrderList()
        {
            ModuleViewModelBase viewModel = (ModuleViewModelBase) _navigationManager.GetViewModelForModule("OrderList");

            if (viewModel == null)
            {
                return;
            }

            _messenger.Publish(new GoNextTechMessage(this, viewModel, null));
        }

        /// <summary>
        /// Builds a new presenter on every call. The three show flags are computed first because
        /// they are fixed into the meta infos the factory receives.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            IsAppModuleUndefine = true;

            // The 24 V configurator action is offered unless the current edition hides
            // "SolutionNavigation.Dc24VConfigurator".
            bool showGoToDc24VoltConfigurator = !_editionsService.IsAppModuleHidden("SolutionNavigation.Dc24VConfigurator");

            bool showGoToArticleSelector = GetShowArticleSelector();

            bool showGoToConfigurator = GetShowConfigurator();

            PropertiesPresenterMetaInfos propertiesMetaInfos = new PropertiesPresenterMetaInfos(_logger)
                                                               {
                                                                   StateMachineClientBusiness = _stateMachineBusiness,
                                                                   StateMachineClientApplication = _stateMachineApplication,
                                                                   ShowGoToDc24VoltConfigurator = showGoToDc24VoltConfigurator,
                                                                   ShowGoToArticleSelector = showGoToArticleSelector,
                                                                   ShowGoToConfigurator = showGoToConfigurator,
                                                                   DisableAdditionalActions = false,
                                                                   GetFilteredPropertyItems = GetFilteredPropertyItems,
                                                                   CommercialService = _commercialService,
                                                                   LocaleAppComponent = _localAppComponent
                                                               };
            ProjectDeviceProperties = ProjectDevicePropertiesPresenterFactory.GetProjectDevicePropertiesPresenter(propertiesMetaInfos);

            // Handlers are attached before the presenter's own Refresh, so any open event it
            // raises from then on reaches this view model.
            ProjectDeviceProperties.OpenArticleSelector += OnOpenArticleSelector;
            ProjectDeviceProperties.OpenConfigurator += OnOpenConfigurator;
            ProjectDeviceProperties.OpenOrderList += OnOpenOrderList;
            ProjectDeviceProperties.OpenDc24VoltConfigurator += OnOpenDc24VoltConfigurator;
            ProjectDeviceProperties.Refresh();

            // Notifies bindings that a new presenter instance replaced the previous one.
            RaisePropertyChanged(() => ProjectDeviceProperties);

            IsAppModuleUndefine = false;
        }

        /// <summary>
        /// Does nothing beyond the base reset when there is no presenter. Otherwise it removes all
        /// four handlers, so the disposed presenter no longer references this view model, then
        /// disposes the presenter and clears the property.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            if (ProjectDeviceProperties == null)
            {
                return;
            }
            ProjectDeviceProperties.OpenArticleSelector -= OnOpenArticleSelector;
            ProjectDeviceProperties.OpenConfigurator -= OnOpenConfigurator;
            ProjectDeviceProperties.OpenOrderList -= OnOpenOrderList;
            ProjectDeviceProperties.OpenDc24VoltConfigurator -= OnOpenDc24VoltConfigurator;
            ProjectDeviceProperties.Dispose();
            ProjectDeviceProperties = null;
        }

        #endregion
    }
}
