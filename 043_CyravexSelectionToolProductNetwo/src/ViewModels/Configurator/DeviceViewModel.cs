/*
 * View model for one Device in the network configurator. It exposes the device's name, size, error
 * state and graphic, and builds child view models for the network interfaces and ports its graphic
 * presenter reports. It also offers commands to configure the device, export, and connect 24 V
 * consumers. The constructor attaches to the change tracking manager and subscribes to
 * ObjectChanged, then reads placement, registers commands, builds the graphic and fills the IO
 * controller list; Refresh repeats those steps and Dispose undoes the subscriptions. Choosing an
 * IO controller writes the connection back through UpdateConnectionCommand, except while the
 * controller list itself is being replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    public class DeviceViewModel : ConfiguratorBaseViewModel, IObserver
    {
        #region Constants

        /// <summary>
        /// Offset added to each child component's area position; an area at (10, 40) puts the child
        /// view model at (12.5, 42.5).
        /// </summary>
        private const double NetworkComponentMargin = 2.5;

        #endregion

        #region Private Fields

        private readonly IChangeTrackingService _changeTracking;
        private readonly ISolutionGraph _solutionGraph;
        private IoControllerViewModel _currentIoController;
        private IGraphicPresenterArea _graphicPresenter;
        /// <summary>
        /// While true, the CurrentIoController setter returns at once. A value pushed by a bound
        /// selector during the list swap is therefore dropped and sends no UpdateConnectionCommand.
        /// </summary>
        private bool _ignoreCurrentIoControllerChange;
        private List<IoControllerViewModel> _ioControllers;
        private bool _isIoControllerEnabled;
        private IEnumerable<ConfiguratorBaseViewModel> _networkComponents;
        private bool _visibility;

        #endregion

        #region Constructors

        public DeviceViewModel(IChangeTrackingService changeTracking, ISolutionGraph solutionGraph, Device device)
        {
            _changeTracking = changeTracking;
            _solutionGraph = solutionGraph;
            // Registers as observer so ObserverSubjectUpdated re-queries ConnectConsumersCommand;
            // Dispose detaches again.
            _changeTracking.Manager.Attach(this);
            Device = device;
            Device.ObjectChanged += OnDeviceChanged;
            // Runs before RegistCommands, so its ?. calls on the commands find them still null and
            // skip them.
            RefreshNetworkingProperties();
            RegistCommands();
            NotifyPositionChanged = true;
            NotifyVisibilityChanged = true;
            SetGraphic();
            // Assigns CurrentIoController, which can already issue an UpdateConnectionCommand
            // during construction because the backing field starts out null.
            UpdateIoController();
        }

        #endregion

        #region Public Properties

        public DelegateCommand ConfigurDeviceCommand { get; private set; }
        public DelegateCommand<ConnectModes?> ConnectConsumersCommand { get; private set; }

        /// <summary>
        /// Selected entry of IoControllers. A new value is stored and then persisted through
        /// UpdateConnectionCommand; a null value, or the placeholder entry whose Device is null,
        /// passes null as NewController.
        /// </summary>
        public IoControllerViewModel CurrentIoController
        {
            get { return _currentIoController; }
            set
            {
                if (_ignoreCurrentIoControllerChange)
                {
                    return;
                }

                if (_currentIoController == value)
                {
                    return;
                }

                _currentIoController = value;
                RaisePropertyChanged(() => CurrentIoController);

                new UpdateConnectionCommand
                {
                    IoDevice = Device,
                    NewController = value?.Device
                }.Execute();
            }
        }

        internal Device Device { get; private set; }

        public string DeviceGroupName
        {
            // Name of the device's parent in the solution graph, or null when it has no parent.
            get { return _solutionGraph.GetParent(Device)?.Name; }
        }

        public string DeviceName
        {
            get
            {
                // A device "PS1" under the group "Cabinet A" shows as "PS1 (Cabinet A)"; without a
                // group just "PS1".
                return string.IsNullOrEmpty(DeviceGroupName) ? Device.Name : $"{Device.Name} ({DeviceGroupName})";
            }
        }

        /// <summary>
        /// Stored width and height reduced by 20 and 60, so 200 x 160 gives 180 x 100. If either
        /// value is missing, an empty 0 x 0 size is returned.
        /// </summary>
        public Size DeviceSize
        {
            get
            {
                var networkProperties = ConfiguratorCore.GetNetworkProperties(Device);
                var size = new Size();
                if (networkProperties.Width != null && networkProperties.Height != null)
                {
                    size.Width = (double) networkProperties.Width - 20;
                    size.Height = (double) networkProperties.Height - 60;
                }
                return size;
            }
        }

        public string DeviceType
        {
            get { return Device.DeviceTypeId; }
        }

        public string ErrorStatus
        {
            // Null when the property is absent or not a string.
            get { return Device.GetProperty(GraphProperties.Device.Dc24VoltNetworkErrorStatus) as string; }
        }

        public string ErrorText
        {
            get { return Dc24VoltNetworkHelper.GetDc24VoltNetworkErrorText(Device); }
        }

        public IGraphicPresenterArea GraphicPresenter
        {
            get { return _graphicPresenter; }
            set
            {
                _graphicPresenter = value;
                RaisePropertyChanged(() => GraphicPresenter);
            }
        }

        public List<IoControllerViewModel> IoControllers
        {
            get { return _ioControllers; }
            set
            {
                // Guards the property change notification for the new list, during which a bound
                // selector may write CurrentIoController.
                _ignoreCurrentIoControllerChange = true;
                _ioControllers = value;
                RaisePropertyChanged(() => IoControllers);
                _ignoreCurrentIoControllerChange = false;
            }
        }

        public bool IsDc24VoltConfigurator
        {
            get { return ConfiguratorCore.CurrentConfiguratorType == ConfiguratorTypes.Dc24Volt; }
        }

        public bool IsDeviceLocked
        {
            get { return Cyravex.Business.SelectionTool.Helper.IdentifiableHelper.IsCurrentItemLocked(Device); }
        }

        public bool IsFailSafe
        {
            // True only when the Failsafe key holds exactly the string "StandardAndFailsafe".
            get { return ("StandardAndFailsafe" == Device.Properties.GetKeyValue(DeviceProperties.Keys.Failsafe) as string); }
        }

        /// <summary>
        /// Not bound itself; its setter raises change notifications for the two public properties
        /// derived from it.
        /// </summary>
        private bool IsIoControllerEnabled
        {
            get { return _isIoControllerEnabled; }
            set
            {
                _isIoControllerEnabled = value;
                RaisePropertyChanged(() => IsIoControllerVisible);
                RaisePropertyChanged(() => IsIoControllerHidden);
            }
        }

        /// <summary>
        /// Outside the Device configurator type both this and IsIoControllerVisible are false;
        /// within it they are complements.
        /// </summary>
        public bool IsIoControllerHidden
        {
            get { return (ConfiguratorTypes.Device == ConfiguratorCore.CurrentConfiguratorType) && !IsIoControllerEnabled; }
        }

        public bool IsIoControllerVisible
        {
            get { return (ConfiguratorTypes.Device == ConfiguratorCore.CurrentConfiguratorType) && IsIoControllerEnabled; }
        }

        public IEnumerable<ConfiguratorBaseViewModel> NetworkComponents
        {
            get { return _networkComponents; }
            set
            {
                _networkComponents = value;
                RaisePropertyChanged(() => NetworkComponents);
            }
        }

        public bool ShowDc24ConnectModes
        {
            // True when the device type id is in the power supply list; this also gates the
            // connect-consumer modes in the view.
            get { return DeviceTypes.PowerSupplies.GetAll().Contains(DeviceType); }
        }

        public DelegateCommand TiaPortalOpennessExportCommand { get; private set; }

        public override bool Visibility
        {
            get { return _visibility; }
            protected internal set
            {
                _visibility = value;
                RaisePropertyChanged(() => Visibility);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// An interface qualifies only if it is DC 24 V and not yet in a network, and its interface
        /// type matches the mode. A 1L interface accepts AlwaysConnect or Dc24Volt1L, and a 2L
        /// interface accepts AlwaysConnect or Dc24Volt2L. A free 2L interface with mode Dc24Volt1L
        /// gives false, as does a missing or other type.
        /// </summary>
        private bool CanBeConnected(NetworkInterface networkInterface, ConnectModes mode)
        {
            if (networkInterface.NetworkType != NetworkTypes.Dc24Volt)
            {
                return false;
            }
            var network = NetworkHelper.GetNetwork(ConfiguratorCore.SolutionGraph, networkInterface);

            // If interface is already connected to a network return false.
            if (null != network)
            {
                return false;
            }

            var interfaceType = networkInterface.GetProperty(GraphProperties.NetworkInterface.Dc24VoltInterfaceType)?.ToString();

            if (interfaceType == GraphProperties.NetworkInterface.Values.Dc24Volt1L)
            {
                if (ConnectModes.AlwaysConnect == mode || ConnectModes.Dc24Volt1L == mode)
                {
                    return true;
                }

                return false;
            }
            if (interfaceType == GraphProperties.NetworkInterface.Values.Dc24Volt2L)
            {
                if (ConnectModes.AlwaysConnect == mode || ConnectModes.Dc24Volt2L == mode)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        #endregion

        #region Support

        /// <summary>
        /// Detaches from change tracking, disposes the child view models created by SetGraphic,
        /// unhooks the model event, then clears Device before the base dispose.
        /// </summary>
        public override void Dispose()
        {
            _changeTracking.Manager.Detach(this);
            foreach (var component in NetworkComponents)
            {
                component.Dispose();
            }

            if (Device != null)
            {
                Device.ObjectChanged -= OnDeviceChanged;
            }

            Device = null;
            base.Dispose();
        }

        /// <summary>
        /// Looks up this device's power supply article and returns its first DC 24 V interface, or
        /// null when it has none.
        /// </summary>
        private NetworkInterface GetDc24VoltNetworkInterface()
        {
            var article = Dc24VoltNetworkHelper.GetPowerSupplyArticle(Device, ConfiguratorCore.SolutionGraph);
            return ConfiguratorCore.SolutionGraph.GetNetworkInterfaces(article).
            FirstOrDefault(ni => ni.NetworkType == NetworkTypes.Dc24Volt);
        }

        public override object GetNetworkComponent()
        {
            return Device;
        }

        /// <summary>
        /// Any change reported by the tracking manager can alter which interfaces are free, so the
        /// connect command's enabled state is re-evaluated.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            ConnectConsumersCommand?.RaiseCanExecuteChanged();
        }

        private bool OnConfigurDeviceCommandCanExecute()
        {
            // Enabled only when the application service names a non-empty "Configurator" module
            // for this device.
            return !string.IsNullOrEmpty(ConfiguratorCore.ProductApplicationService.GetModule("Configurator", Device, ConfiguratorCore.SolutionGraph));
        }

        private void OnConfigurDeviceCommandExecute()
        {
            new ConfigureDeviceCommand {Device = Device}.Execute();
        }

        /// <summary>
        /// Requires a mode, this device's own DC 24 V interface, and at least one free matching
        /// interface anywhere in the solution graph.
        /// </summary>
        private bool OnConnectConsumersCommandCanExecute(ConnectModes? mode)
        {
            if (mode == null)
            {
                return false;
            }

            var dc24VoltNetworkInterface = GetDc24VoltNetworkInterface();
            if (null == dc24VoltNetworkInterface)
            {
                return false;
            }

            return ConfiguratorCore.SolutionGraph.GetIdentifiables<NetworkInterface>().Any(ni => CanBeConnected(ni, mode.Value));
        }

        private void OnConnectConsumersCommandExecute(ConnectModes? mode)
        {
            // The same checks as CanExecute are repeated here, so a call while disabled does
            // nothing.
            if (!OnConnectConsumersCommandCanExecute(mode))
            {
                return;
            }
            if (null == mode)
            {
                return;
            }

            var dc24VoltNetworkInterface = GetDc24VoltNetworkInterface();
            if (null == dc24VoltNetworkInterface)
            {
                return;
            }

            // The supply interface's current network, which is null when it is not yet connected;
            // the command receives it as the target network.
            var network = NetworkHelper.GetNetwork(ConfiguratorCore.SolutionGraph, dc24VoltNetworkInterface);

            // Deferred query; it is enumerated when AddRange runs, so it reflects the graph at
            // that moment.
            var suitableNetworkInterfaces = ConfiguratorCore.SolutionGraph.GetIdentifiables<NetworkInterface>().Where(ni => CanBeConnected(ni, mode.Value));

            var command = new ConnectNetworkInterfacesCommand
            {
                Network = network
            };
            command.NetworkInterfaces.AddRange(suitableNetworkInterfaces);
            // The supply's own interface is added after all matching consumer interfaces.
            command.NetworkInterfaces.Add(dc24VoltNetworkInterface);
            command.Execute();
        }

        /// <summary>
        /// Only the error properties follow model changes here; name, type and placement need
        /// Refresh.
        /// </summary>
        private void OnDeviceChanged(object sender, ObjectChangedEventArgs e)
        {
            RaisePropertyChanged(() => ErrorStatus);
            RaisePropertyChanged(() => ErrorText);
        }

        /// <summary>
        /// Membership is checked by device reference against ConfiguratorCore.SelectedObjects.
        /// IsSelected is written only when it actually changes to true, or unconditionally to
        /// false.
        /// </summary>
        public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects)
        {
            if (ConfiguratorCore.SelectedObjects.OfType<Device>().Contains(Device))
            {
                if (!IsSelected)
                {
                    IsSelected = true;
                }
            }
            else
            {
                IsSelected = false;
            }
        }

        /// <summary>
        /// A fresh export command decides the enabled state; nothing about this device is
        /// consulted.
        /// </summary>
        private static bool OnTiaPortalOpennessExportCommandCanExecute()
        {
            return new TiaPortalOpennessExportCommand().CanExecute();
        }

        private static void OnTiaPortalOpennessExportCommandExecute()
        {
            new TiaPortalOpennessExportCommand().Execute();
        }

        public override void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        /// Raises the display properties and re-reads placement. When updateGrafic is true it
        /// rebuilds the graphic and child view models, then has each child raise its position
        /// change. The IO controller list is rebuilt in every case.
        /// </summary>
        public void Refresh(bool updateGrafic)
        {
            RaisePropertyChanged(() => DeviceName);
            RaisePropertyChanged(() => DeviceType);
            RaisePropertyChanged(() => ShowDc24ConnectModes);
            RaisePropertyChanged(() => Visibility);
            RaisePropertyChanged(() => IsFailSafe);
            ConnectConsumersCommand.RaiseCanExecuteChanged();
            RefreshNetworkingProperties();
            if (updateGrafic)
            {
                SetGraphic();
                UpdateNetworkComponentPositions();
            }
            UpdateIoController();
        }

        /// <summary>
        /// Sealed because the constructor calls it. Returns early once Dispose has cleared Device.
        /// </summary>
        public override sealed void RefreshNetworkingProperties()
        {
            if (Device == null)
            {
                return;
            }

            var networkProperties = ConfiguratorCore.GetNetworkProperties(Device);
            // Missing coordinates place the device at 0.
            X = networkProperties.X ?? 0;
            Y = networkProperties.Y ?? 0;
            UpdateVisibility(networkProperties);
            // Null-conditional because the first call comes from the constructor before
            // RegistCommands.
            TiaPortalOpennessExportCommand?.RaiseCanExecuteChanged();
            ConfigurDeviceCommand?.RaiseCanExecuteChanged();
        }

        public override sealed void RegistCommands()
        {
            ConfigurDeviceCommand = new DelegateCommand(OnConfigurDeviceCommandExecute, OnConfigurDeviceCommandCanExecute);
            TiaPortalOpennessExportCommand = new DelegateCommand(OnTiaPortalOpennessExportCommandExecute, OnTiaPortalOpennessExportCommandCanExecute);
            ConnectConsumersCommand = new DelegateCommand<ConnectModes?>(OnConnectConsumersCommandExecute, OnConnectConsumersCommandCanExecute);
        }

        private void SetGraphic()
        {
            // The device type id is the fallback identifier when the presenter needs one for the
            // graphic lookup.
            var graphicMetaInfos = new GraphicMetaInfos(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, ConfiguratorCore.Logger, ConfiguratorCore.ImageType)
            {
                FallbackIdentifier = Device.DeviceTypeId
            };
            GraphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(Device, graphicMetaInfos);

            // Each reported component becomes a NetworkInterfaceViewModel or a PortViewModel
            // depending on the identifiable behind it; anything else is skipped. Positions get the
            // margin while sizes are copied unchanged.
            var networkComponents = GraphicPresenter.GetNetworkComponents().ToList();
            var networkComponentsViewModel = new List<ConfiguratorBaseViewModel>();
            foreach (var networkComponent in networkComponents)
            {
                var graphicIdentifiable = networkComponent.GetIdentifiable();
                var graphicNetworkInterface = graphicIdentifiable as NetworkInterface;
                if (null != graphicNetworkInterface)
                {
                    // True only when the property's string form equals bool.TrueString ("True"); a
                    // missing property gives false.
                    var isBlockedByRedundancy = (graphicNetworkInterface.GetProperty(DeviceProperties.Keys.IsBlockedByRedundancy))?.ToString() == bool.TrueString;
                    var viewModel = new NetworkInterfaceViewModel(graphicNetworkInterface, networkComponent)
                    {
                        X = networkComponent.AreaPosition.Item1 + NetworkComponentMargin,
                        Y = networkComponent.AreaPosition.Item2 + NetworkComponentMargin,
                        Width = networkComponent.AreaSize.Item1,
                        Height = networkComponent.AreaSize.Item2,
                        IsBlockedByRedundancy = isBlockedByRedundancy
                    };
                    networkComponentsViewModel.Add(viewModel);
                }
                var graphicPort = graphicIdentifiable as Port;
                if (null != graphicPort)
                {
                    var viewModel = new PortViewModel(graphicPort, networkComponent)
                    {
                        X = networkComponent.AreaPosition.Item1 + NetworkComponentMargin,
                        Y = networkComponent.AreaPosition.Item2 + NetworkComponentMargin,
                        Width = networkComponent.AreaSize.Item1,
                        Height = networkComponent.AreaSize.Item2
                    };
                    networkComponentsViewModel.Add(viewModel);
                }
            }
            // Replaces the previous child list without disposing it.
            NetworkComponents = networkComponentsViewModel;
        }

        /// <summary>
        /// After this, Refresh would reach a null ConnectConsumersCommand, so commands must be
        /// registered again before refreshing.
        /// </summary>
        public override void UnregistCommands()
        {
            ConfigurDeviceCommand = null;
            TiaPortalOpennessExportCommand = null;
            ConnectConsumersCommand = null;
        }

        /// <summary>
        /// Every list begins with a placeholder entry whose Device is null. For a device that is
        /// not an IO device, the selector is disabled and that placeholder is selected. Otherwise
        /// the possible controllers follow the placeholder, and the entry matching the current
        /// controller is selected.
        /// </summary>
        private void UpdateIoController()
        {
            var isIoDevice = IoControllerHelper.IsDeviceIoDevice(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Device);

            if (!isIoDevice)
            {
                IsIoControllerEnabled = false;
                IoControllers = new List<IoControllerViewModel> { new IoControllerViewModel(ConfiguratorCore.LocaleText, null) };
                CurrentIoController = IoControllers.First();
                return;
            }

            IsIoControllerEnabled = true;

            var ioControllers = new List<IoControllerViewModel> { new IoControllerViewModel(ConfiguratorCore.LocaleText, null) };
            var possibleIoControllers = IoControllerHelper.GetPossibleIoControllers(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Device);
            ioControllers.AddRange(possibleIoControllers.Select((Device controller) => new IoControllerViewModel(ConfiguratorCore.LocaleText, controller)));

            // Assigning through the property sets the ignore flag for the duration of the list
            // change notification.
            IoControllers = ioControllers;

            var currentIoController = IoControllerHelper.GetCurrentIoController(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Device);
            // With no current controller, the placeholder matches because both devices are null. A
            // current controller missing from the possible list yields null.
            CurrentIoController = IoControllers.FirstOrDefault(viewModel => viewModel.Device == currentIoController);
        }

        private void UpdateNetworkComponentPositions()
        {
            foreach (var networkComponent in NetworkComponents)
            {
                networkComponent.RaisePositionChange();
            }
        }

        /// <summary>
        /// A missing Visibility value counts as hidden. When the value is unchanged nothing is
        /// raised and the layout helper is not notified. Otherwise the helper is notified only if
        /// it has a handler and NotifyVisibilityChanged is set.
        /// </summary>
        private void UpdateVisibility(NetworkPlacement networkProperties)
        {
            var visibility = networkProperties.Visibility.HasValue && networkProperties.Visibility.Value;
            if (Visibility == visibility)
            {
                return;
            }
            Visibility = visibility;
            if (null != ConfiguratorLayoutHelper.VisibilityChanged && NotifyVisibilityChanged)
            {
                ConfiguratorLayoutHelper.VisibilityChanged(Device);
            }
        }

        #endregion
    }
}
