/*
 * Keeps one shared configurator context, created lazily by GetInstance, for the network
 * configurator view models. Most queries, connections and region updates are passed to a state
 * object chosen by the current configurator kind. Setting CurrentConfiguratorType swaps that state
 * and carries only the zoom factor across. Services come from the service locator on first access
 * and are cached in fields. The element selection is stored here, and every assignment raises
 * SelectedObjectsChanged, so views that subscribe follow one shared selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using static Cyravex.Base.SelectionTool.GlobalConstants;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// Shared state of the three network configurators (logical, physical, 24 V DC): the current
    /// configurator kind with its state object, the selected projects and diagram elements, and the
    /// services the view models use. One instance serves all views, so switching the configurator
    /// kind switches what every view shows.
    /// </summary>
    public class ConfiguratorCore
    {
        #region fields

        /// <summary>
        /// Set by GetInstance on its first call and returned unchanged by every later call.
        /// </summary>
        private static ConfiguratorCore _instance;

        private IAccessoryTypeService _accessoryTypeService;
        private IChangeTrackingService _changeTracking;
        private IConfigurationWizardService _configurationWizardService;
        private IDc24VoltCalculationService _dc24VoltCalculationService;
        private IDeviceFactoryService _deviceFactoryService;
        private IDialogService _dialogService;
        private IGroupService _groupService;
        private ILocaleAppComponent _localeAppComponent;
        private ITextAppComponent _localeText;
        private ILogger _logger;
        private IMlfbSearchService _mlfbSearchService;
        private IProductApplicationService _productApplicationService;
        private IProductService _productService;
        private ObservableCollection<Project> _selectedProjects;
        /// <summary>
        /// Starts as an empty list, and the setter turns null into an empty list, so
        /// SelectedObjects never returns null.
        /// </summary>
        private IEnumerable<object> _selectedObjects = new List<object>();
        private ISolutionGraph _solutionGraph;
        /// <summary>
        /// Replaced as a whole when the configurator kind changes. Anything held only in the old
        /// state, apart from the zoom factor, is lost at that point.
        /// </summary>
        private ConfiguratorCoreState _state;

        #endregion fields

        #region constructors

        /// <summary>
        /// Private, so instances come only from GetInstance. The context starts in the logical
        /// kind.
        /// </summary>
        private ConfiguratorCore()
        {
            _state = CreateState(ConfiguratorTypes.Logical);
        }

        #endregion constructors

        #region events

        /// <summary>
        /// Asks the configurator view to show additional information, e.g. the cable chooser for two
        /// ports.
        /// </summary>
        public event Action<AdditionalInfoTypes, object> OpenAdditionalInfoRequested;

        /// <summary>
        /// Raised on every assignment to SelectedObjects, even when the new selection has the same
        /// contents as the old one. Handlers receive the stored value, which is an empty list when
        /// null was assigned.
        /// </summary>
        public event Action<IEnumerable<object>> SelectedObjectsChanged;

        #endregion events

        #region properties

        /// <summary>
        /// Services are fetched lazily from the service locator on first use and cached.
        /// </summary>
        public IAccessoryTypeService AccessoryTypeService => _accessoryTypeService ?? (_accessoryTypeService = ServiceLocator.Current.GetInstance<IAccessoryTypeService>());

        public IChangeTrackingService ChangeTracking => _changeTracking ?? (_changeTracking = ServiceLocator.Current.GetInstance<IChangeTrackingService>());

        public IConfigurationWizardService ConfigurationWizardService => _configurationWizardService ?? (_configurationWizardService = ServiceLocator.Current.GetInstance<IConfigurationWizardService>());

        /// <summary>
        /// Switching the kind replaces the state object, so every query that follows filters by
        /// the new kind's network types; the zoom factor is kept.
        /// </summary>
        public ConfiguratorTypes CurrentConfiguratorType
        {
            get { return _state.ConfiguratorType; }
            set
            {
                // Assigning the current kind again keeps the existing state object and all of its
                // values.
                if (_state.ConfiguratorType == value)
                {
                    return;
                }

                // The zoom is read before the swap, because the new state object is created with
                // its own value.
                var zoomFactor = _state.ZoomFactor;
                // If CreateState throws for an unsupported kind, the assignment never happens and
                // the old state stays in place.
                _state = CreateState(value);
                _state.ZoomFactor = zoomFactor;
            }
        }

        /// <summary>
        /// This service is not resolved directly. It comes from ICalculationServiceLocator and is
        /// built for ProductService, which is itself resolved first if it is not cached yet.
        /// </summary>
        public IDc24VoltCalculationService Dc24VoltCalculationService => _dc24VoltCalculationService ?? (_dc24VoltCalculationService = ServiceLocator.Current.GetInstance<ICalculationServiceLocator>().GetDc24VoltCalculationService(ProductService));

        public IDeviceFactoryService DeviceFactoryService => _deviceFactoryService ?? (_deviceFactoryService = ServiceLocator.Current.GetInstance<IDeviceFactoryService>());

        public IDialogService DialogService => _dialogService ?? (_dialogService = ServiceLocator.Current.GetInstance<IDialogService>());

        public IGroupService GroupService => _groupService ?? (_groupService = ServiceLocator.Current.GetInstance<IGroupService>());

        /// <summary>
        /// Read from the current state, so the value changes when the configurator kind changes.
        /// </summary>
        public ImageTypes ImageType => _state.ImageType;

        /// <summary>
        /// Also taken from the current state object.
        /// </summary>
        public bool IsDragging => _state.IsDragging;

        public ILocaleAppComponent LocaleAppComponent => _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>());

        public ITextAppComponent LocaleText => _localeText ?? (_localeText = ServiceLocator.Current.GetInstance<ITextAppComponent>());

        public ILogger Logger => _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>());

        public IMlfbSearchService MlfbSearchService => _mlfbSearchService ?? (_mlfbSearchService = ServiceLocator.Current.GetInstance<IMlfbSearchService>());

        public IProductApplicationService ProductApplicationService => _productApplicationService ?? (_productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>());

        public IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());

        /// <summary>
        /// Setting the selection notifies SelectedObjectsChanged; null is stored as an empty
        /// selection.
        /// </summary>
        public IEnumerable<object> SelectedObjects
        {
            get { return _selectedObjects; }
            set
            {
                // The stored value is the one passed to handlers and later returned by the getter.
                _selectedObjects = value ?? new List<object>();
                SelectedObjectsChanged?.Invoke(_selectedObjects);
            }
        }

        /// <summary>
        /// Projects whose devices the chooser offers; views listen to its changes.
        /// </summary>
        public ObservableCollection<Project> SelectedProjects => _selectedProjects ?? (_selectedProjects = new ObservableCollection<Project>());

        public ISolutionGraph SolutionGraph => _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>());

        #endregion properties

        #region methods

        /// <summary>
        /// The instance is created on the first call and kept in the static field. Later calls
        /// return that same object.
        /// </summary>
        public static ConfiguratorCore GetInstance()
        {
            return _instance ?? (_instance = new ConfiguratorCore());
        }

        /// <summary>
        /// Maps each of the three handled kinds to a new state object. Any other value throws
        /// NetworkConfiguratorException, with the value named in the message.
        /// </summary>
        private static ConfiguratorCoreState CreateState(ConfiguratorTypes type)
        {
            switch (type)
            {
                case ConfiguratorTypes.Logical:
                    return new LogicalConfiguratorState();
                case ConfiguratorTypes.Physical:
                    return new PhysicalConfiguratorState();
                case ConfiguratorTypes.Dc24Volt:
                    return new Dc24VoltConfiguratorState();
                default:
                    throw new NetworkConfiguratorException("ConfiguratorType not supported: " + type);
            }
        }

        public bool CanCreateUnconnectedPowerSupply()
        {
            return Dc24VoltConfiguratorHelper.CanCreateUnconnectedPowerSupply(this);
        }

        /// <summary>
        /// What a connection means is decided by the current state. The same two interfaces can
        /// therefore be handled differently in the logical, physical and 24 V DC configurators.
        /// </summary>
        public void ConnectNetwork(NetworkInterfaceViewModel sender, NetworkInterfaceViewModel reciever)
        {
            _state.ConnectNetwork(sender, reciever);
        }

        public void ConnectNetworkInterfaceWithNetwork(Network network, NetworkInterface networkInterface)
        {
            // Wraps the interface as the left connection and the network as the target. It then
            // runs the command directly, with a null command parameter.
            new ConnectWithNetworkCommand
            {
                LeftConnection = new LogicalConnectionMetaInfo { NetworkInterface = networkInterface },
                Network = new LogicalConnectionMetaInfo { Network = network }
            }.Execute(null);
        }

        /// <summary>
        /// Returns the placement location that the current state reports for its kind.
        /// </summary>
        public PlacementLocations ConvertConfiguratorType()
        {
            return _state.ConvertedConfiguratorType;
        }

        /// <summary>
        /// Creates a power supply that is connected to no network yet.
        /// </summary>
        public void CreateConnectedPowerSupply()
        {
            // Passes this context and null to the helper.
            Dc24VoltConfiguratorHelper.CreateConnectedPowerSupply(this, null);
        }

        /// <summary>
        /// Builds the properties view for one selected element; an element of another type gets
        /// none (null).
        /// </summary>
        public InformationBaseViewModel CreatePropertiesViewModel(ConfiguratorCore configuratorCore, object selectedElement)
        {
            // The checks run in a fixed order and the first matching type wins. Devices, network
            // interfaces and networks get views built by the current state, so those views depend
            // on the configurator kind. A null element matches no check and falls through to null.
            if (selectedElement is Device device)
            {
                // The configuratorCore argument is passed on to the state, not this instance.
                return _state.CreateDevicePropertiesViewModel(configuratorCore, device);
            }
            if (selectedElement is NetworkInterface networkInterface)
            {
                return _state.CreateNetworkInterfacePropertiesViewModel(configuratorCore, networkInterface);
            }
            if (selectedElement is Network network)
            {
                return _state.CreateNetworkPropertiesViewModel(configuratorCore, network);
            }
            if (selectedElement is ITransmissionMedium transmissionMedium)
            {
                // Transmission media and ports get the same properties view in every configurator
                // kind.
                return new TransmissionMediumPropertiesViewModel(configuratorCore, transmissionMedium);
            }
            if (selectedElement is Port port)
            {
                return new PortPropertiesViewModel(configuratorCore, port);
            }
            return null;
        }

        public void DefineNetworkElements(ConfiguratorViewModel configuratorViewModel)
        {
            _state.DefineNetworkElements(configuratorViewModel);
        }

        /// <summary>
        /// Shows every device of the solution that is placed in the current view.
        /// </summary>
        public void DefinePlacedDeviceItems(ConfiguratorViewModel configuratorViewModel)
        {
            // Distinct drops repeated devices returned by the graph. IsPlaced is read through the
            // current state, so the set shown depends on the configurator kind. The list is built
            // once, before the view model is updated.
            var placedDevices = SolutionGraph.GetIdentifiables<Device>().Distinct().Where(device => GetNetworkProperties(device).IsPlaced).ToList();
            configuratorViewModel.UpdateRegionBy(placedDevices, true);
        }

        public bool GetConnectionStatus(NetworkInterfaceViewModel networkInterfaceViewModel)
        {
            return _state.GetConnectionStatus(networkInterfaceViewModel);
        }

        /// <summary>
        /// Example: a device of type "PowerSupplies" whose short type text is "PSU" gives "PSU".
        /// </summary>
        public string GetDeviceTypeIdTextShort(Device device)
        {
            // Uses the device's type id and the current culture of the locale component.
            return ProductService.GetTextShort(device.DeviceTypeId, LocaleAppComponent.CurrentCulture);
        }

        public IEnumerable<LogicalConnection> GetLogicalConnections()
        {
            // The state receives this instance so that it can use the shared services.
            return _state.GetLogicalConnections(this);
        }

        public IEnumerable<Article> GetNetworkCompatibleArticles(Device device)
        {
            return _state.GetNetworkCompatibleArticles(device);
        }

        public NetworkPlacement GetNetworkProperties(Device device)
        {
            return _state.GetNetworkProperties(device);
        }

        public IEnumerable<Network> GetNetworks()
        {
            // The current state decides which networks are returned.
            return _state.GetNetworks();
        }

        /// <summary>
        /// The devices of a project that are not yet placed in the current view, ordered by name.
        /// </summary>
        public IEnumerable<Device> GetOrderedNotPlacedDevices(Project project)
        {
            // ToList runs the filter and the sort at call time. The result does not change if a
            // device is placed afterwards.
            return SolutionGraph.GetDirectDevices(project).Where(device => !GetNetworkProperties(device).IsPlaced).OrderBy(device => device.Name).ToList();
        }

        public double GetZoomFactor()
        {
            return _state.ZoomFactor;
        }

        /// <summary>
        /// Shows the given configurator module again and selects the given elements in it.
        /// </summary>
        public void NavigateBack(IEnumerable<object> objectsToSelect, string moduleName)
        {
            // The selection is assigned after the navigation command has run. A null
            // objectsToSelect makes ToList throw ArgumentNullException after the navigation has
            // already happened.
            new NavigateToModuleCommand().Execute(moduleName);
            SelectedObjects = objectsToSelect.ToList();
        }

        public void OpenConfigurator(Device device)
        {
            // How the configurator is opened for the device depends on the current state.
            _state.OpenConfigurator(this, device);
        }

        public void RaiseOpenAdditionalInfoRequested(AdditionalInfoTypes infoType, object information)
        {
            // Does nothing when no view has subscribed.
            OpenAdditionalInfoRequested?.Invoke(infoType, information);
        }

        public void RemoveSelectedIdentifiable(object identifiable)
        {
            // Returning early here means SelectedObjectsChanged is raised only when the selection
            // actually changes.
            if (!SelectedObjects.Contains(identifiable))
            {
                return;
            }

            // Every entry that is the same reference is removed. For example, removing A from [A,
            // B, A] leaves [B]. A new list is then assigned, which raises the change event.
            SelectedObjects = SelectedObjects.Where(selectedObject => selectedObject != identifiable).ToList();
        }

        /// <summary>
        /// Clears the selection of elements and projects; the configurator kind and zoom are kept.
        /// </summary>
        public void Reset()
        {
            // Raises SelectedObjectsChanged with an empty list. Clearing the projects then
            // notifies listeners of the collection, creating it first if it does not exist yet.
            SelectedObjects = null;
            SelectedProjects.Clear();
        }

        public void SetZoomFactor(double zoomFactor)
        {
            // Stored in the current state; a later kind switch copies it into the new state.
            _state.ZoomFactor = zoomFactor;
        }

        public void UpdateRegionForChangedPosition(Device device, ConfiguratorViewModel configuratorViewModel)
        {
            _state.UpdateRegionForChangedPositionDevice(device, configuratorViewModel);
        }

        public void UpdateRegionForChangedPositionArticle(Article article, ConfiguratorViewModel configuratorViewModel)
        {
            _state.UpdateRegionForChangedPositionArticle(article, configuratorViewModel);
        }

        /// <summary>
        /// Each recorded change names its changed element first; devices are shown, moved or
        /// removed, and the elements of the network view are handed to the current state.
        /// </summary>
        public void UpdateRegionForRecordedObjects(IEnumerable<IEnumerable<object>> changes, ConfiguratorViewModel configuratorViewModel)
        {
            // Only the first element of each change is used. An empty change gives null through
            // FirstOrDefault and is dropped. Example: changes [[device D, x], [], [network N]]
            // give [D, N].
            var changedObjects = changes.Select(change => change.FirstOrDefault()).Where(changedObject => null != changedObject).ToList();

            // Distinct makes sure that a device changed several times is updated only once.
            var devices = changedObjects.OfType<Device>().Distinct().ToList();
            // The view model is not called when no device changed.
            if (devices.Any())
            {
                configuratorViewModel.UpdateRegionBy(devices, true);
            }

            // The state receives every changed object, devices included, and decides for itself
            // which network elements to redraw.
            _state.UpdateRegionForChangedConnections(configuratorViewModel, changedObjects);
        }

        public void UpdateRegionForVisibilityChangedDevice(Device device, ConfiguratorViewModel configuratorViewModel)
        {
            // Handling a device whose visibility changed is left to the current state.
            _state.UpdateRegionForVisibilityChangedDevice(device, configuratorViewModel);
        }

        #endregion methods
    }
}
