/*
 * Keeps a flat collection of view models, NetworkComponents, for the placed devices, networks,
 * transmission media and logical or physical connections of the solution graph held by the
 * configurator core. The collection is kept in step with that graph, and the view model serves the
 * canvas that shows it. The constructor points the static layout callbacks of
 * ConfiguratorLayoutHelper at this instance, so layout code can ask it for absolute coordinates,
 * sizes and change handling. It also attaches to change tracking and to the selection and popup
 * events; Dispose undoes all of this. Reported changes flow into the UpdateRegionBy overloads,
 * which add, refresh or dispose view models and cascade to related elements. Commands give the
 * view selection, clipboard, removal, position confirmation and PNG export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism;
using static Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Dialogs;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Infrastructure;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Views;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Dialogs;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows;
using Cyravex.Windows.DragAndDrop;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    public partial class ConfiguratorViewModel : ViewModelBase, IObserver, IDataReceiver, IGraphicPresenterArea
    {
        /// <summary>
        /// Tells GetAbsolutePosition which coordinate to compute, so the X and Y lookups can share
        /// one search over the device view models.
        /// </summary>
        private enum CoordinateAxes
        {
            X,
            Y
        }

        #region ...constants...

        /// <summary>
        /// Text ids for the localized error messages and the waiting popup shown by the graphic
        /// export.
        /// </summary>
        private const string IoExceptionTextId = "NetworkViewer.GraficExport.IOException";
        private const string ExceptionTextId = "NetworkViewer.GraficExport.Exception";
        private const string GraficExportTitleTextId = "NetworkViewer.GraficExport.Title";
        private const string GraficExportMessageTextId = "NetworkViewer.GraficExport.Message";

        #endregion

        #region ...fields...

        /// <summary>
        /// True only while the constructor runs. ObserverSubjectUpdated returns early while it is
        /// set, so change notifications raised during initial population are not turned into region
        /// updates.
        /// </summary>
        private readonly bool _initializeNetworkComponentPositions;

        /// <summary>
        /// The popup view model currently shown in the additional information area. It is disposed
        /// before it is replaced or cleared.
        /// </summary>
        private ViewModelBase _additionalInformationArea;
        private bool _areSelectedObjectsMoving;
        private ConfiguratorCore _configuratorCore;
        /// <summary>
        /// Created lazily by NetworkComponents. Dispose sets it to null, so a later read of
        /// NetworkComponents yields a fresh, empty collection.
        /// </summary>
        private ObservableCollection<ConfiguratorBaseViewModel> _networkComponents;
        /// <summary>
        /// View models whose IsSelected this class has set to true. Single selection uses it to
        /// clear their highlight, and multi-selection adds to it or removes from it. The code
        /// tolerates a null value.
        /// </summary>
        private List<ConfiguratorBaseViewModel> _internalSelecteObjects = new List<ConfiguratorBaseViewModel>();

        #endregion

        /// <summary>
        /// The steps run in a fixed order. Layout callbacks and commands exist before the view
        /// model attaches as observer. Enabled, not yet shown devices are handed to ReceiveData
        /// while no DeviceViewModel exists yet. Only after that does the core fill
        /// NetworkComponents with placed devices and network elements.
        /// </summary>
        public ConfiguratorViewModel()
        {
            // The field holds the instance returned by ConfiguratorCore.GetInstance(). The static
            // command handlers query GetInstance() themselves, so they reach the same core without
            // the field.
            _configuratorCore = ConfiguratorCore.GetInstance();
            _initializeNetworkComponentPositions = true;

            RegistCalulationMethod();

            RegistCommands();

            _configuratorCore.ChangeTracking.Manager.Attach(this);

            PreparePlaceableDevicesForPlacement();

            _configuratorCore.DefinePlacedDeviceItems(this);
            _configuratorCore.DefineNetworkElements(this);

            // From here on, change-tracking notifications are no longer ignored.
            _initializeNetworkComponentPositions = false;
        }

        #region ...properties...

        //IGraphicPresenterArea implement
        public IEnumerable<IGraphicPresenterArea> ActionFields { get; private set; }

        /// <summary>
        /// Setting the value raises PropertyChanged, so the view swaps the shown popup. The setter
        /// does not dispose the old value; callers dispose it first.
        /// </summary>
        public ViewModelBase AdditionalInformationArea
        {
            get { return _additionalInformationArea; }
            set
            {
                _additionalInformationArea = value;
                RaisePropertyChanged(() => AdditionalInformationArea);
            }
        }

        //IGraphicPresenterArea implement
        public bool HasImage { get; set; }

        //IGraphicPresenterArea implement
        public Tuple<double, double> AreaPosition { get; private set; }

        //IGraphicPresenterArea implement
        public Tuple<double, double> AreaSize { get; private set; }

        public DelegateCommand ConfirmPositionChangedCommand { get; private set; }

        public DelayedDelegateCommand CopyCommand { get; private set; }

        public DelayedDelegateCommand CreateUnconnectedPowerSupplyCommand { get; private set; }

        public DelayedDelegateCommand CutCommand { get; private set; }

        public DelayedDelegateCommand GraficExportCommand { get; private set; }

        /// <summary>
        /// Maps the active configurator type to the text id of the export caption. Any type other
        /// than Logical, Physical or Dc24Volt throws.
        /// </summary>
        public string GraficExportTextId
        {
            get
            {
                switch (_configuratorCore.CurrentConfiguratorType)
                {
                    case ConfiguratorTypes.Logical:
                        return "NetworkViewer.GraficExport.Logical";
                    case ConfiguratorTypes.Physical:
                        return "NetworkViewer.GraficExport.Physical";
                    case ConfiguratorTypes.Dc24Volt:
                        return "NetworkViewer.GraficExport.Dc24Volt";
                    default:
                        throw new Exception("unknown ConfiguratorType");
                }
            }
        }

        //IGraphicPresenterArea implement
        public string GraphicId
        {
            get { throw new NotImplementedException(); }
        }

        //IGraphicPresenterArea implement
        public RenderedGraphicProperties GraphicProperties { get; private set; }

        //IGraphicPresenterArea implement
        public string ImageId
        {
            // Built from the hash code of the collection object rather than from its contents. The
            // id therefore stays the same while items are added or removed, and changes when the
            // collection instance is replaced.
            get { return NetworkComponents.GetHashCode().ToString(CultureInfo.InvariantCulture); }
        }

        //IGraphicPresenterArea implement
        public bool IsEmptyGraphic { get; private set; }

        /// <summary>
        /// Expects a System.Windows.Rect describing the rubber-band rectangle. It has no CanExecute
        /// delegate, so it is always enabled.
        /// </summary>
        public DelegateCommand<object> MouseSelectorChangedCommand { get; private set; }

        public DelayedDelegateCommand<ConfiguratorBaseViewModel> MultiObjectSelectionCommand { get; set; }

        /// <summary>
        /// The single collection the canvas binds to. It mixes device, network, medium and
        /// connection view models, so lookups filter with OfType or compare GetNetworkComponent().
        /// </summary>
        public ObservableCollection<ConfiguratorBaseViewModel> NetworkComponents
        {
            get { return _networkComponents ?? (_networkComponents = new ObservableCollection<ConfiguratorBaseViewModel>()); }
        }

        public DelegateCommand<ConfiguratorBaseViewModel> OpenConfiguratorCommand { get; set; }

        public DelayedDelegateCommand PasteCommand { get; private set; }

        public DelayedDelegateCommand RemoveCommand { get; private set; }

        public DelayedDelegateCommand RemoveSelectedItemsCommand { get; private set; }

        /// <summary>
        /// Bound to the context-menu opening. It keeps a multi-selection intact when the
        /// right-clicked item already belongs to it.
        /// </summary>
        public DelayedDelegateCommand<ConfiguratorBaseViewModel> SelectBeforContextMenuCommand { get; set; }

        public DelegateCommand<ConfiguratorBaseViewModel> SingleObjectSelectionCommand { get; set; }

        //IGraphicPresenterArea implement
        public ObservableCollection<IGraphicPresenterArea> SubImageAreas { get; private set; }

        /// <summary>
        /// The zoom level lives in the configurator core, not in this view model. Reads always
        /// return the core's current value, and the setter stores it there before raising
        /// PropertyChanged.
        /// </summary>
        public double ZoomFactor
        {
            get { return _configuratorCore.GetZoomFactor(); }
            set
            {
                _configuratorCore.SetZoomFactor(value);
                RaisePropertyChanged(() => ZoomFactor);
            }
        }
        #endregion

        #region ...methods...

        /// <summary>
        /// Walks the core's selected projects in name order and wraps every device returned by
        /// GetOrderedNotPlacedDevices in a ChooserValueObject. A project whose call returns null
        /// contributes nothing. If the core is null, the result is an empty list.
        /// </summary>
        private IEnumerable<ChooserValueObject> CreateChooserItems()
        {
            var chooserValueObjects = new List<ChooserValueObject>();
            if (_configuratorCore == null)
            {
                return chooserValueObjects;
            }

            foreach (var project in
                _configuratorCore.SelectedProjects.OrderBy(
                    p => p.Name))
            {
                var placedDevices = _configuratorCore.GetOrderedNotPlacedDevices(project);

                if (placedDevices != null)
                {
                    chooserValueObjects.AddRange(placedDevices.Select(
                        device => new ChooserValueObject(device, project, _configuratorCore)));
                }
            }
            return chooserValueObjects;
        }

        /// <summary>
        /// Adds one LogicalConnectionViewModel per logical connection the core reports. It does not
        /// check whether a view model for it already exists.
        /// </summary>
        private void DefineLogicalConnectionItems()
        {
            foreach (var logicalConnection in _configuratorCore.GetLogicalConnections())
            {
                var logicalConnectionViewModel = new LogicalConnectionViewModel(logicalConnection);
                NetworkComponents.Add(logicalConnectionViewModel);
            }
        }

        //IGraphicPresenterArea implement
        public void DefineLogicalElements()
        {
            // Networks are added before their logical connections. A connection that asks
            // GetAbsoluteYPosition for its network's Y then finds the NetworkViewModel already in
            // NetworkComponents, where a missing one would yield 0.0.
            DefineNetworkItems();

            DefineLogicalConnectionItems();
        }

        /// <summary>
        /// Adds a NetworkViewModel for every network the core returns, without checking for
        /// duplicates.
        /// </summary>
        private void DefineNetworkItems()
        {
            foreach (var network in _configuratorCore.GetNetworks())
            {
                NetworkComponents.Add(new NetworkViewModel(network));
            }
        }

        /// <summary>
        /// Enumerates every PhysicalConnection association in the solution graph and wraps each in
        /// a view model.
        /// </summary>
        private void DefinePhysicalConnectionItems()
        {
            foreach (var phyiscalConnection in _configuratorCore.SolutionGraph.GetIdentifiableAssociations<PhysicalConnection>())
            {
                var phyiscalConnectionViewModel = new PhysicalConnectionViewModel(phyiscalConnection);
                NetworkComponents.Add(phyiscalConnectionViewModel);
            }
        }

        //IGraphicPresenterArea implement
        public void DefinePhysicalElements()
        {
            // Media are added before physical connections, for the same reason networks precede
            // logical connections: their Y is looked up in NetworkComponents.
            DefineTransmissionMediumItems();

            DefinePhysicalConnectionItems();
        }

        /// <summary>
        /// The identifiables are copied to a list before the loop, so the graph is not enumerated
        /// while positions are written back to media.
        /// </summary>
        private void DefineTransmissionMediumItems()
        {
            foreach (var transmissionMedium in 
                    _configuratorCore.SolutionGraph.GetIdentifiables(
                        identifiable => identifiable is ITransmissionMedium).OfType<ITransmissionMedium>().ToList())
            {
                // A medium without a stored Y gets one computed from the ports attached to it. The
                // value is written onto the medium itself, so later runs reuse it instead of
                // recomputing.
                if (transmissionMedium.NetworkingPositionY.HasValue == false)
                {
                    var networkInterfaces = _configuratorCore.SolutionGraph.GetPorts(transmissionMedium).ToList();
                    var yPosition = ConfiguratorLayoutHelper.FindTransmissionMediumYPosition(_configuratorCore.SolutionGraph, networkInterfaces);
                    transmissionMedium.NetworkingPositionY = yPosition;
                }

                NetworkComponents.Add(new TransmissionMediumViewModel(transmissionMedium));
            }
        }

        //IGraphicPresenterArea implement
        public override void Dispose()
        {
            // Teardown order: base cleanup, commands, then the observer and event handlers. After
            // that the core reference is cleared, so handlers that check _configuratorCore for
            // null return early.
            base.Dispose();

            UnregistCommands();

            _configuratorCore.ChangeTracking.Manager.Detach(this);
            // Removing a handler that was never added is harmless for events, so this line is fine
            // in non-physical configurators where the subscription was skipped.
            _configuratorCore.OpenAdditionalInfoRequested -= OnOpenAdditionalInfoRequested;
            _configuratorCore.SelectedObjectsChanged -= OnSelectedObjectsChanged;
            ConfiguratorLayoutHelper.OpenInfoPopup -= OnOpenInfoPopup;
            _configuratorCore = null;

            // Each child view model is disposed before the collection is cleared and its field
            // nulled.
            foreach (var item in NetworkComponents)
            {
                item.Dispose();
            }
            NetworkComponents.Clear();
            _networkComponents = null;

            // Resets the static state of ConfiguratorLayoutHelper so it no longer holds delegates
            // bound to this instance.
            ConfiguratorLayoutHelper.CleanPropierties();

            AdditionalInformationArea?.Dispose();
            AdditionalInformationArea = null;
        }

        //IGraphicPresenterArea implement
        public object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.Bitmap, double resolution = 96)
        {
            throw new NotImplementedException();
        }

        //IGraphicPresenterArea implement
        public void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.Bitmap, double resolution = 96)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Registered as ConfiguratorLayoutHelper.CalculatAbsolutXPosition. Interfaces and ports
        /// are positioned directly. A connector is first resolved to its first-level port, and a
        /// connector without one throws. Any other object gets 0.0.
        /// </summary>
        public double GetAbsoluteXPosition(object obj)
        {
            if (obj is NetworkInterface)
            {
                var networkInterface = obj as NetworkInterface;
                return GetAbsolutePosition(networkInterface, CoordinateAxes.X);
            }
            if (obj is IConnector)
            {
                var connector = obj as IConnector;
                var port = NetworkHelper.GetFirstLevelPort(_configuratorCore.SolutionGraph, connector);
                if (null == port)
                {
                    throw new NetworkConfiguratorException("no first level port found.");
                }
                return GetAbsolutePosition(port, CoordinateAxes.X);
            }
            if (obj is Port)
            {
                var port = obj as Port;
                return GetAbsolutePosition(port, CoordinateAxes.X);
            }
            return 0.0;
        }

        /// <summary>
        /// Registered as CalculatAbsolutYPosition. Beyond interfaces, connectors and ports, it also
        /// answers for networks, media and devices by reading the Y of their view model.
        /// FirstOrDefault returns 0.0 when no matching view model is in NetworkComponents, for
        /// example before the element has been added.
        /// </summary>
        public double GetAbsoluteYPosition(object obj)
        {
            if (obj is NetworkInterface)
            {
                var networkInterface = obj as NetworkInterface;
                return GetAbsolutePosition(networkInterface, CoordinateAxes.Y);
            }
            if (obj is Network)
            {
                var network = obj as Network;
                return
                    NetworkComponents.OfType<NetworkViewModel>().Where(networkViewModel => networkViewModel.Network == network).Select(networkViewModel=>networkViewModel.Y).FirstOrDefault();
            }
            if (obj is ITransmissionMedium)
            {
                var transmissionMedium = obj as ITransmissionMedium;
                return
                    NetworkComponents.OfType<TransmissionMediumViewModel>().Where(transmissionMediumViewModel => transmissionMediumViewModel.TransmissionMedium == transmissionMedium).Select(transmissionMediumViewModel => transmissionMediumViewModel.Y).FirstOrDefault();
            }
            if (obj is IConnector)
            {
                var connector = obj as IConnector;
                var port = NetworkHelper.GetFirstLevelPort(_configuratorCore.SolutionGraph, connector);
                if (null == port)
                {
                    throw new NetworkConfiguratorException("no first level port found.");
                }
                return GetAbsolutePosition(port, CoordinateAxes.Y);
            }
            if (obj is Port)
            {
                var port = obj as Port;
                return GetAbsolutePosition(port, CoordinateAxes.Y);
            }
            if (obj is Device)
            {
                var device = obj as Device;
                return
                    NetworkComponents.OfType<DeviceViewModel>().Where(deviceViewModel => deviceViewModel.Device == device).Select(deviceViewModel => deviceViewModel.Y).FirstOrDefault();
            }
            return 0.0;
        }

        /// <summary>
        /// Returns either the X or the Y canvas coordinate of an interface
        /// or port, chosen by coordinateAxis. It returns 0.0 when no placed device owns the
        /// element.
        /// </summary>
        private double GetAbsolutePosition(GraphElement networkComponent, CoordinateAxes coordinateAxis)
        {
            // A null element is a caller error. Elements not owned by any placed device return 0.0
            // further down.
            if (null == networkComponent)
            {
                throw new ArgumentNullException(nameof(networkComponent));
            }

            DeviceViewModel deviceViewModel = null;
            ConfiguratorBaseViewModel networkComponentViewModel = null;
            // get DeviceViewModel -> networkComponent belongs too
            foreach (var dvm in NetworkComponents.OfType<DeviceViewModel>())
            {
                // Because && binds tighter than ||, a child matches either as an interface view
                // model wrapping the element or as a port view model wrapping it. The first device
                // containing such a child wins.
                networkComponentViewModel =
                    dvm.NetworkComponents.FirstOrDefault(
                        viewModel =>
                            (viewModel is NetworkInterfaceViewModel) &&
                            (viewModel as NetworkInterfaceViewModel).NetworkInterface == networkComponent ||
                            (viewModel is PortViewModel) &&
                            (viewModel as PortViewModel).Port == networkComponent);
                if (null != networkComponentViewModel)
                {
                    deviceViewModel = dvm;
                    break;
                }
            }

            if (null == deviceViewModel)
            {
                return 0.0;
            }

            switch (coordinateAxis)
            {
                case CoordinateAxes.X:
                    // The result is the device origin, plus the device's left margin, plus the
                    // child's offset inside the device. With a device at X=100, a left margin of
                    // 10 and a port at X=20, the result is 130.
                    return deviceViewModel.X + LayoutConstants.Device.Margin.Left + networkComponentViewModel.X;
                case CoordinateAxes.Y:
                    // The extra top offset applies only to network interfaces whose NetworkType is
                    // in NetworkTypes.LogicalPhysicalTypes. Ports and other interfaces get 0.0.
                    var yPositionCorrection = (networkComponent is NetworkInterface) &&
                                              NetworkTypes.LogicalPhysicalTypes.Contains(
                                                  (networkComponent as NetworkInterface).NetworkType)
                        ? LayoutConstants.Device.Margin.TopExtraForLogicalNetworkView
                        : 0.0;
                    // For example, with device Y=200, a top margin of 15, an extra offset of 5 and
                    // an interface Y of 30, the result is 250.
                    return deviceViewModel.Y + LayoutConstants.Device.Margin.Top + yPositionCorrection + networkComponentViewModel.Y;
                default:
                    return 0.0;
            }
        }

        //IGraphicPresenterArea implement
        public IIdentifiable<string> GetIdentifiable()
        {
            throw new NotImplementedException();
        }

        //IGraphicPresenterArea implement
        public IEnumerable<IGraphicPresenterArea> GetNetworkComponents()
        {
            throw new NotImplementedException();
        }

        //IObserver implement
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Notifications are dropped while the constructor is populating the canvas and after
            // Dispose has cleared the core.
            if (_configuratorCore == null || _initializeNetworkComponentPositions)
            {
                return;
            }

            // Change tracking passes batches of changed objects as the sender. Only that shape is
            // forwarded to the core; the popup refresh and command refresh below run for any
            // sender.
            var changes = sender as IEnumerable<IEnumerable<object>>;
            if (changes != null)
            {
                _configuratorCore.UpdateRegionForRecordedObjects(changes, this);
            }

            ConfiguratorLayoutHelper.RaiseRefreshPopup();
            RefreshCommands();
        }

        /// <summary>
        /// Registered as ConfiguratorLayoutHelper.CalculatHeight. It finds the interface or port
        /// view model nested in a device view model and returns its Height. Elements without a view
        /// model, and any other type, give 0.0.
        /// </summary>
        private double OnCalculatHeight(object arg)
        {
            if (arg is NetworkInterface)
            {
                var networkInterface = (NetworkInterface) arg;
                foreach (var deviceViewModel in NetworkComponents.OfType<DeviceViewModel>())
                {
                    var networkInterfaceViewModelNi =
                        deviceViewModel.NetworkComponents.OfType<NetworkInterfaceViewModel>()
                            .FirstOrDefault(ni => ni.NetworkInterface == networkInterface);
                    if (null != networkInterfaceViewModelNi)
                    {
                        return networkInterfaceViewModelNi.Height;
                    }
                }
                return 0.0;
            }
            if (arg is Port)
            {
                var networkInterface = (Port)arg;
                foreach (var deviceViewModel in NetworkComponents.OfType<DeviceViewModel>())
                {
                    var networkInterfaceViewModelNi =
                        deviceViewModel.NetworkComponents.OfType<PortViewModel>()
                            .FirstOrDefault(p => p.Port == networkInterface);
                    if (null != networkInterfaceViewModelNi)
                    {
                        return networkInterfaceViewModelNi.Height;
                    }
                }
                return 0.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Registered as CalculatWidth. Only network interfaces are measured; ports and everything
        /// else give 0.0.
        /// </summary>
        private double OnCalculatWidth(object arg)
        {
            if (!(arg is NetworkInterface))
            {
                return 0.0;
            }
            var networkInterface = arg as NetworkInterface;
            foreach (var deviceViewModel in NetworkComponents.OfType<DeviceViewModel>())
            {
                var networkInterfaceViewModelNi =
                    deviceViewModel.NetworkComponents.OfType<NetworkInterfaceViewModel>()
                        .FirstOrDefault(interfaceVm => interfaceVm.NetworkInterface == networkInterface);
                if (null != networkInterfaceViewModelNi)
                {
                    return networkInterfaceViewModelNi.Width;
                }
            }
            return 0.0;
        }

        private static bool OnConfirmPositionChangedCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Collects the positions shown on the canvas into one NetworkingPositionChangedCommand so
        /// they are written back in a single step.
        /// </summary>
        private void OnConfirmPositionChangedExecute()
        {
            var networkingPositionChangedCommand = new NetworkingPositionChangedCommand();
            foreach (var deviceViewModel in NetworkComponents.OfType<DeviceViewModel>().ToList())
            {
                var deviceNetworkProperties = _configuratorCore.GetNetworkProperties(deviceViewModel.Device);
                // A device is included only when its view model position differs from the stored
                // network properties. The doubles are compared exactly, so any drag that changes
                // either coordinate counts.
                if (deviceViewModel.X == deviceNetworkProperties.X &&
                    deviceViewModel.Y == deviceNetworkProperties.Y)
                {
                    continue;
                }

                networkingPositionChangedCommand.PositionTuples.Add(
                    new NetworkingPositionChangedCommand.PositionTuple
                    {
                        NetworkComponent = deviceViewModel.Device,
                        Y = deviceViewModel.Y,
                        X = deviceViewModel.X,
                        DeviceNetworkProperties = deviceNetworkProperties
                    });
            }
            // Networks and media carry only a Y and are added without a comparison. The Any check
            // below is therefore true whenever at least one network or medium is shown.
            foreach (var networkViewModel in NetworkComponents.OfType<NetworkViewModel>().ToList())
            {
                networkingPositionChangedCommand.PositionTuples.Add(
                    new NetworkingPositionChangedCommand.PositionTuple
                    {
                        NetworkComponent = networkViewModel.Network,
                        Y = networkViewModel.Y
                    });
            }
            foreach (var transmissionMediumViewModel in
                NetworkComponents.OfType<TransmissionMediumViewModel>().ToList())
            {
                networkingPositionChangedCommand.PositionTuples.Add(
                    new NetworkingPositionChangedCommand.PositionTuple
                    {
                        NetworkComponent = transmissionMediumViewModel.TransmissionMedium,
                        Y = transmissionMediumViewModel.Y
                    });
            }
            //if there is any position changed -> execute command
            if (networkingPositionChangedCommand.PositionTuples.Any())
            {
                networkingPositionChangedCommand.Execute(null);
            }
        }

        /// <summary>
        /// Static handlers read the selection through ConfiguratorCore.GetInstance() and ask a
        /// fresh command instance whether it applies.
        /// </summary>
        private static bool OnCopyCommandCanExecute()
        {
            var elements = ConfiguratorCore.GetInstance().SelectedObjects;
            return new CopyFromNetworkConfiguratorCommand().CanExecute(elements);
        }

        private void OnCopyCommandExecute()
        {
            // After the copy, RefreshCommands makes Copy, Cut, Remove, RemoveSelectedItems and
            // Paste re-query CanExecute.
            new CopyFromNetworkConfiguratorCommand().Execute(ConfiguratorCore.GetInstance().SelectedObjects);

            RefreshCommands();
        }

        private bool OnCreateUnconnectedPowerSupplyCommandCanExecute()
        {
            // Returns false once Dispose has cleared the core, so the command is disabled after
            // teardown.
            return _configuratorCore != null && _configuratorCore.CanCreateUnconnectedPowerSupply();
        }

        private void OnCreateUnconnectedPowerSupplyCommandExecute()
        {
            _configuratorCore.CreateConnectedPowerSupply();
        }

        private static bool OnCutCommandCanExecute()
        {
            var elements = ConfiguratorCore.GetInstance().SelectedObjects;
            return new CutFromNetworkConfiguratorCommand().CanExecute(elements);
        }

        private void OnCutCommandExecute()
        {
            new CutFromNetworkConfiguratorCommand().Execute(ConfiguratorCore.GetInstance().SelectedObjects);

            RefreshCommands();
        }

        /// <summary>
        /// Export is enabled only when at least one view model is on the canvas.
        /// </summary>
        private bool OnGraficExportCommandCanExecute()
        {
            return NetworkComponents.Any();
        }

        private void OnGraficExportCommandExecute()
        {
            // A cancelled save dialog ends the export before any popup is shown or anything is
            // rendered.
            var dialog = _configuratorCore.DialogService.CreateSaveFileDialog("png", string.Empty);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Stays true unless the whole try block finishes without an exception. Only then is
            // the exported file opened below.
            var error = true;
            try
            {
                // Resolving or starting the waiting popup happens outside the inner try, so a
                // failure here skips the finally but is still caught and reported by the outer
                // handlers.
                var waitingPopUp = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
                waitingPopUp.StartWaitingPopUp(GraficExportTitleTextId, GraficExportMessageTextId, _configuratorCore.LocaleText);

                try
                {
                    // The canvas is rendered from its XAML tree as a PNG-encoded BitmapSource at
                    // 120 dpi. The same 120 is passed on to the file export together with the
                    // current zoom factor.
                    var graphicOptions = new GraphicExportOptions
                    {
                        Encoder = ImageEncoders.Png,
                        Format = ImageExportFormats.BitmapSource,
                        Resolution = 120,
                        RenderMode = RenderModes.XamlTree
                    };

                    var bitmapSource = GraphicExportHelper.GetExportImage<NetworkConfigurationView>(this, graphicOptions) as BitmapSource;

                    if (bitmapSource == null)
                    {
                        // Returning from inside the try still runs the finally that closes the
                        // popup. error stays true, so no file is opened.
                        return;
                    }
                    // The Dc24Volt configurator is exported in package view mode; the logical and
                    // physical configurators are not.
                    var packageViewMode = _configuratorCore.CurrentConfiguratorType == ConfiguratorTypes.Dc24Volt;
                    NetworkConfiguratorGraphicExportHelper.Export(bitmapSource, dialog.FileName, 120, ZoomFactor,
                        packageViewMode);
                }
                finally
                {
                    waitingPopUp.StopWaitingPopUp();
                }

                error = false;
            }
            catch (IOException ioException)
            {
                _configuratorCore.Logger.Error(ioException, this);
                var productName = AssemblyHelper.GetEntryAssembly().GetAssemblyTitle();

                _configuratorCore.DialogService.ShowLocalizedMessageBox(_configuratorCore.LocaleText,
                    IoExceptionTextId, productName,
                    null,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (Exception exception)
            {
                _configuratorCore.Logger.Error(exception, this);
                var productName = AssemblyHelper.GetEntryAssembly().GetAssemblyTitle();

                _configuratorCore.DialogService.ShowLocalizedMessageBox(_configuratorCore.LocaleText,
                    ExceptionTextId, productName,
                    exception.Message,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            if (!error)
            {
                // Opens the written file with the program the shell associates with it.
                Process.Start(dialog.FileName);
            }
        }

        /// <summary>
        /// Rubber-band selection. Only visible devices whose bounding box, from X, Y and
        /// DeviceSize, intersects the rectangle are selected. The result replaces the whole core
        /// selection. For example, a selector of (0,0,50,50) catches a 20x20 device at (40,40). A
        /// rectangle touching nothing clears the selection.
        /// </summary>
        private void OnMouseSelectorChangedCommandExecute(object param)
        {
            if (!(param is Rect))
            {
                return;
            }

            var mouseSelectorRect = (Rect)param;
            var selectedDevices = NetworkComponents.OfType<DeviceViewModel>().ToList()
                .Where(device => device.Visibility &&
                                 mouseSelectorRect.IntersectsWith(new Rect(device.X, device.Y,
                                     device.DeviceSize.Width, device.DeviceSize.Height)))
                .Select(viewModel => viewModel.Device).ToList();

            var selectedComponenets = new List<object>();
            selectedComponenets.AddRange(selectedDevices);

            // Only the core's selection is set here. The IsSelected flags of the view models and
            // _internalSelecteObjects are not touched by this method.
            if (_configuratorCore != null)
            {
                _configuratorCore.SelectedObjects = selectedComponenets;
            }
        }

        private static bool OnMultiObjectSelectionCommandCanExecute(ConfiguratorBaseViewModel selectedItem)
        {
            return selectedItem != null;
        }

        /// <summary>
        /// Toggles one item in the current selection, matching by reference. With the selection [A]
        /// and a click on B, the result is [A, B] and B is highlighted. A second click on B
        /// restores [A] and clears its highlight. The whole list is then assigned back to the core.
        /// </summary>
        private void OnMultiObjectSelectionCommandExecute(ConfiguratorBaseViewModel selectedItem)
        {
            if (selectedItem?.GetNetworkComponent() == null)
            {
                return;
            }

            if (_configuratorCore == null)
            {
                return;
            }

            // A copy is edited so the core's sequence is not modified while it may still be
            // enumerated.
            var resultList = _configuratorCore.SelectedObjects.ToList();

            var currentSelectedObject = resultList.FirstOrDefault(item => item == selectedItem.GetNetworkComponent());
            if (currentSelectedObject == null)
            {
                selectedItem.IsSelected = true;
                resultList.Add(selectedItem.GetNetworkComponent());
                if (_internalSelecteObjects == null)
                {
                    _internalSelecteObjects = new List<ConfiguratorBaseViewModel>() { selectedItem };
                }
                else
                {
                    _internalSelecteObjects.Add(selectedItem);
                }
            }
            else
            {
                selectedItem.IsSelected = false;
                resultList.Remove(selectedItem.GetNetworkComponent());
                _internalSelecteObjects?.Remove(selectedItem);
            }
            _configuratorCore.SelectedObjects = resultList;
        }

        /// <summary>
        /// Registered as ConfiguratorLayoutHelper.PositionChanged. A moved device updates its
        /// region through the core and is passed on to MoveOtherSelectedDevices. A moved network or
        /// medium refreshes the logical or physical connections attached to it.
        /// </summary>
        private void OnNetworkComponentenPositionChanged(object obj)
        {
            if (obj is Device)
            {
                var device = obj as Device;
                _configuratorCore.UpdateRegionForChangedPosition(device, this);
                MoveOtherSelectedDevices(device);
            }
            else if (obj is Network)
            {
                var network = obj as Network;
                var logicalConnections = NetworkHelper.GetLogicalConnections(_configuratorCore.SolutionGraph, network);
                UpdateRegionBy(logicalConnections);
            }
            else if (obj is ITransmissionMedium)
            {
                var transmissionMedium = obj as ITransmissionMedium;
                var physicalConnections = _configuratorCore.SolutionGraph.GetPhysicalConnections(transmissionMedium);
                UpdateRegionBy(physicalConnections);
            }
            else if (obj is Article)
            {
                var article = obj as Article;
                _configuratorCore.UpdateRegionForChangedPositionArticle(article, this);
            }
            // These checks stand outside the else-if chain above and are tested for every object.
            // A port refreshes the media reached through its connector, and an interface refreshes
            // its network. A port without a connector, or one whose connector reaches no medium,
            // and an interface without a network, stop here.
            if (obj is Port)
            {
                var port = obj as Port;
                if (null == port.Connector)
                {
                    return;
                }
                var transmissionMediums =
                    _configuratorCore.SolutionGraph.GetTransmissionMediums(port.Connector).ToList();
                if (!transmissionMediums.Any())
                {
                    return;
                }
                UpdateRegionBy(transmissionMediums);
            }
            if (obj is NetworkInterface)
            {
                var networkInterface = obj as NetworkInterface;
                var network = _configuratorCore.SolutionGraph.GetNetwork(networkInterface);
                if (null == network)
                {
                    return;
                }
                UpdateRegionBy(new List<Network>() { network});
            }
        }

        /// <summary>
        /// Registered as ConfiguratorLayoutHelper.VisibilityChanged. Devices are handled by the
        /// core. For networks and media only their connections are updated, and only when there are
        /// any.
        /// </summary>
        private void OnNetworkComponentenVisibilityChanged(object obj)
        {
            if (obj is Device)
            {
                var device = obj as Device;
                _configuratorCore.UpdateRegionForVisibilityChangedDevice(device, this);
                return;
            }
            if (obj is Network)
            {
                var logicalConnections =
                    NetworkHelper.GetLogicalConnections(_configuratorCore.SolutionGraph, obj as Network).ToList();
                if (logicalConnections.Any())
                {
                    UpdateRegionBy(logicalConnections);
                }
                return;
            }
            if (obj is ITransmissionMedium)
            {
                var physicalconnections =
                    _configuratorCore.SolutionGraph.GetPhysicalConnections(obj as ITransmissionMedium)
                        .ToList();
                if (physicalconnections.Any())
                {
                    UpdateRegionBy(physicalconnections);
                }
            }
        }

        /// <summary>
        /// Subscribed only in the physical configurator. The one handled request shows a modal
        /// medium chooser fed with the information cast to object[]; a non-array value arrives as
        /// null. The dialog's view model is disposed once the modal call returns. Null information
        /// and any other request type are logged as errors.
        /// </summary>
        private void OnOpenAdditionalInfoRequested(AdditionalInfoTypes infoType, object information)
        {
            if (infoType == AdditionalInfoTypes.PhysicalInterfaceChooseMedium)
            {
                if (information == null)
                {
                    _configuratorCore.Logger.Error(
                        new NetworkConfiguratorException("no information available to display."), this);
                    return;
                }
                var vm = new PhysicalConnectionChooserViewModel(_configuratorCore, information as object[]);
                _configuratorCore.DialogService.ShowModalDialog<PhysicalConnectionChooserDialog>(this, vm);
                vm.Dispose();
                return;
            }
            _configuratorCore.Logger.Error(new NetworkConfiguratorException("unknown additional info type"), this);
        }

        /// <summary>
        /// A popup opened by a properties view or the 24 V view (e.g. a power supply's Edit) shows
        /// in the additional information area until it closes; a popup still shown is released.
        /// </summary>
        private void OnOpenInfoPopup(BasePopupViewModel popup)
        {
            AdditionalInformationArea?.Dispose();
            // The closed handler is attached before the popup becomes the shown area, so a close
            // that happens right after display still clears it.
            popup.PopupClosed += OnInfoPopupClosed;
            AdditionalInformationArea = popup;
        }

        /// <summary>
        /// The close state and parameter are ignored; any close disposes and clears the area.
        /// </summary>
        private void OnInfoPopupClosed(PopupCloseStates closeState, object parameter)
        {
            AdditionalInformationArea?.Dispose();
            AdditionalInformationArea = null;
        }

        private static bool OnPasteCommandCanExecute()
        {
            // Paste does not depend on the current selection, so CanExecute receives null.
            var command = new PasteInNetworkConfiguratorCommand();
            return command.CanExecute(null);
        }

        private void OnPasteCommandExecute()
        {
            var command = new PasteInNetworkConfiguratorCommand();

            command.Execute(null);

            RefreshCommands();
        }

        /// <summary>
        /// Remove applies to whatever the core currently has selected, read through GetInstance()
        /// because the handler is static.
        /// </summary>
        private static bool OnRemoveCommandCanExecute()
        {
            var elements = ConfiguratorCore.GetInstance().SelectedObjects;
            return new RemoveFromNetworkConfiguratorCommand().CanExecute(elements);
        }

        private void OnRemoveCommandExecute()
        {
            new RemoveFromNetworkConfiguratorCommand().Execute(ConfiguratorCore.GetInstance().SelectedObjects);

            RefreshCommands();
        }

        private bool OnRemoveSelectedItemsCommandCanExecute()
        {
            
            // Disabled without a core or with an empty selection.
            if (_configuratorCore == null || !_configuratorCore.SelectedObjects.Any())
            {
                return false;
            }
            var selectedObjectsList = _configuratorCore.SelectedObjects.ToList();
            if (!selectedObjectsList.Any())
            {
                return false;
            }

            // Gathers the selected networks plus the networks of selected interfaces, skipping
            // interfaces not attached to any network. The command is disabled as soon as any of
            // them is a 24 V redundancy network according to Dc24VoltNetworkHelper. Duplicates do
            // not matter because only Any is evaluated.
            var networks = selectedObjectsList.Where(item => item is Network).Cast<Network>().ToList();
            var networksFromInterfaces = selectedObjectsList.Where(item => item is NetworkInterface).Cast<NetworkInterface>().Select(
                networkInterface => _configuratorCore.SolutionGraph.GetNetwork(networkInterface))
                .Where(network => null != network);
            networks.AddRange(networksFromInterfaces);

            return !networks.Any(network => Dc24VoltNetworkHelper.IsRedundancyNetwork(_configuratorCore.SolutionGraph, _configuratorCore.ProductService, network));
        }

        private void OnRemoveSelectedItemsCommandExecute()
        {
            if (_configuratorCore == null || !_configuratorCore.SelectedObjects.Any())
            {
                return;
            }

            // Snapshotting the selection means the lazy Where filters below read this list, not a
            // core selection that may change while the removal runs.
            var selectedObjectsList = _configuratorCore.SelectedObjects.ToList();
            if (!selectedObjectsList.Any())
            {
                return;
            }

            // The selection is split by type into one removal command. Selected objects of any
            // other type are not passed on. The placement location is derived from the active
            // configurator type.
            new RemoveNetworkComponentsCommand
            {
                Devices = selectedObjectsList.Where(item => item is Device).Cast<Device>(),
                Networks = selectedObjectsList.Where(item => item is Network).Cast<Network>(),
                NetworkInterfaces =
                    selectedObjectsList.Where(item => item is NetworkInterface).Cast<NetworkInterface>(),
                TransmissionMediums =
                    selectedObjectsList.Where(item => item is ITransmissionMedium).Cast<ITransmissionMedium>(),
                Ports =
                    selectedObjectsList.Where(item => item is Port).Cast<Port>(),
                PlacementLocation = ConfiguratorCore.GetInstance().ConvertConfiguratorType()
            }.Execute(null);
        }

        private static bool OnSelectBeforContextMenuCommandCanExecute(ConfiguratorBaseViewModel selectedItem)
        {
            return selectedItem != null;
        }

        /// <summary>
        /// Right-clicking an item that is already selected keeps the whole current selection, so
        /// the context menu acts on all of it. Otherwise the item is single-selected first, and the
        /// task returned by Execute is awaited when there is one.
        /// </summary>
        private async void OnSelectBeforContextMenuCommandExecute(ConfiguratorBaseViewModel selectedItem)
        {
            if (selectedItem == null)
            {
                return;
            }
            if (selectedItem.IsSelected)
            {
                return;
            }
            var singleObjectSelectionTask = SingleObjectSelectionCommand?.Execute(selectedItem);
            if (null != singleObjectSelectionTask)
            {
                await singleObjectSelectionTask;
            }
        }

        /// <summary>
        /// Any change of the core's selection makes the clipboard and remove commands re-evaluate
        /// whether they can run.
        /// </summary>
        private void OnSelectedObjectsChanged(IEnumerable<object> obj)
        {
            RefreshCommands();
        }

        private static bool OnSingleObjectSelectionCommandCanExecute(ConfiguratorBaseViewModel selectedItem)
        {
            return selectedItem != null;
        }

        /// <summary>
        /// Clicking an item that is already part of the selection leaves the selection unchanged.
        /// That is what lets a multi-selection survive a click on one of its members.
        /// </summary>
        private void OnSingleObjectSelectionCommandExecute(ConfiguratorBaseViewModel selectedItem)
        {
            if (selectedItem == null || selectedItem?.GetNetworkComponent() == null)
            {
                return;
            }

            if (_configuratorCore == null)
            {
                return;
            }

            if (_configuratorCore.SelectedObjects.Contains(selectedItem.GetNetworkComponent()))
            {
                return;
            }

            // Only highlights this class set itself are cleared. The tracking list is then
            // replaced by the new single item, and the core receives a one-element array.
            _internalSelecteObjects?.ForEach(item =>
            {
                item.IsSelected = false;
                return;
            });
            selectedItem.IsSelected = true;
            _internalSelecteObjects = new List<ConfiguratorBaseViewModel>() { selectedItem };

            _configuratorCore.SelectedObjects = new object[] { selectedItem.GetNetworkComponent() };
        }

        /// <summary>
        /// Only device view models open a configurator; clicks on networks, media or connections do
        /// nothing.
        /// </summary>
        private void OpenConfiguratorCommandExecute(ConfiguratorBaseViewModel viewModel)
        {
            var device = (viewModel as DeviceViewModel)?.Device;

            if (null != device)
            {
                _configuratorCore.OpenConfigurator(device);
            }
        }

        private void PreparePlaceableDevicesForPlacement()
        {
            // Only enabled chooser items are considered; devices that already have a
            // DeviceViewModel are left out.
            var chooserItems = CreateChooserItems().Where(item => item.IsEnabled).ToList();
            if (!chooserItems.Any())
            {
                return;
            }

            // In the constructor this runs before DefinePlacedDeviceItems, while NetworkComponents
            // holds no DeviceViewModel. All() over an empty set is true, so every enabled item
            // passes there. The query is lazy and is evaluated again by ReceiveData.
            var placeableItems = chooserItems.Where(item => NetworkComponents.OfType<DeviceViewModel>().All(vm => vm.Device != item.Device));
            if (!placeableItems.Any())
            {
                return;
            }

            ReceiveData(placeableItems);
        }

        //IGraphicPresenterArea implement
        public void RefreshPresenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Re-queries CanExecute of the five clipboard and remove commands. It is called after
        /// clipboard actions, selection changes and change-tracking updates.
        /// </summary>
        private void RefreshCommands()
        {
            CopyCommand.RaiseCanExecuteChanged();
            CutCommand.RaiseCanExecuteChanged();
            RemoveCommand.RaiseCanExecuteChanged();
            RemoveSelectedItemsCommand.RaiseCanExecuteChanged();
            PasteCommand.RaiseCanExecuteChanged();
        }

        //IGraphicPresenterArea implement
        public void RefreshSpecificComponents(IEnumerable<object> components)
        {
            foreach (var component in components)
            {
                var viewModel = NetworkComponents
                    .FirstOrDefault(vm => vm.GetNetworkComponent() == component);
                viewModel?.Refresh();
            }
        }

        /// <summary>
        /// Plain assignment replaces the static callbacks on ConfiguratorLayoutHelper, so the most
        /// recently constructed configurator view model is the one layout code calls back.
        /// OpenInfoPopup, by contrast, is an event subscription.
        /// </summary>
        private void RegistCalulationMethod()
        {
            ConfiguratorLayoutHelper.CalculatAbsolutXPosition = GetAbsoluteXPosition;
            ConfiguratorLayoutHelper.CalculatAbsolutYPosition = GetAbsoluteYPosition;
            ConfiguratorLayoutHelper.PositionChanged = OnNetworkComponentenPositionChanged;
            ConfiguratorLayoutHelper.VisibilityChanged = OnNetworkComponentenVisibilityChanged;
            ConfiguratorLayoutHelper.CalculatWidth = OnCalculatWidth;
            ConfiguratorLayoutHelper.CalculatHeight = OnCalculatHeight;

            // Bind some events to the configurator core
            if (_configuratorCore.CurrentConfiguratorType == ConfiguratorTypes.Physical)
            {
                _configuratorCore.OpenAdditionalInfoRequested += OnOpenAdditionalInfoRequested;
            }
            _configuratorCore.SelectedObjectsChanged += OnSelectedObjectsChanged;
            ConfiguratorLayoutHelper.OpenInfoPopup += OnOpenInfoPopup;
        }

        /// <summary>
        /// Creates new command instances on every call. Commands built without a CanExecute
        /// delegate, such as MouseSelectorChangedCommand and OpenConfiguratorCommand, are always
        /// enabled.
        /// </summary>
        public void RegistCommands()
        {
            //=============================
            // Context Menu Command
            //=============================
            RemoveSelectedItemsCommand = new DelayedDelegateCommand(OnRemoveSelectedItemsCommandExecute, OnRemoveSelectedItemsCommandCanExecute);
            SingleObjectSelectionCommand = new DelegateCommand<ConfiguratorBaseViewModel>(OnSingleObjectSelectionCommandExecute, OnSingleObjectSelectionCommandCanExecute);
            MultiObjectSelectionCommand = new DelayedDelegateCommand<ConfiguratorBaseViewModel>(OnMultiObjectSelectionCommandExecute, OnMultiObjectSelectionCommandCanExecute);
            SelectBeforContextMenuCommand = new DelayedDelegateCommand<ConfiguratorBaseViewModel>(OnSelectBeforContextMenuCommandExecute, OnSelectBeforContextMenuCommandCanExecute);
            CreateUnconnectedPowerSupplyCommand = new DelayedDelegateCommand(OnCreateUnconnectedPowerSupplyCommandExecute, OnCreateUnconnectedPowerSupplyCommandCanExecute);
            //=============================
            // Other Command
            //=============================
            ConfirmPositionChangedCommand = new DelegateCommand(OnConfirmPositionChangedExecute, OnConfirmPositionChangedCanExecute);
            MouseSelectorChangedCommand = new DelegateCommand<object>(OnMouseSelectorChangedCommandExecute);

            GraficExportCommand = new DelayedDelegateCommand(OnGraficExportCommandExecute, OnGraficExportCommandCanExecute);

            PasteCommand = new DelayedDelegateCommand(OnPasteCommandExecute, OnPasteCommandCanExecute);
            CutCommand = new DelayedDelegateCommand(OnCutCommandExecute, OnCutCommandCanExecute);
            CopyCommand = new DelayedDelegateCommand(OnCopyCommandExecute, OnCopyCommandCanExecute);
            RemoveCommand = new DelayedDelegateCommand(OnRemoveCommandExecute, OnRemoveCommandCanExecute);

            OpenConfiguratorCommand = new DelegateCommand<ConfiguratorBaseViewModel>(OpenConfiguratorCommandExecute);
        }

        /// <summary>
        /// Drops the command references listed here so the view can no longer invoke them.
        /// </summary>
        public void UnregistCommands()
        {
            RemoveSelectedItemsCommand = null;
            SelectBeforContextMenuCommand = null;
            SingleObjectSelectionCommand = null;
            MultiObjectSelectionCommand = null;
            CreateUnconnectedPowerSupplyCommand = null;
            ConfirmPositionChangedCommand = null;
            MouseSelectorChangedCommand = null;

            GraficExportCommand = null;

            OpenConfiguratorCommand = null;
        }

        /// <summary>
        /// Four cases per device, matched by reference. With a view model and the device removed or
        /// unplaced, the view model is disposed and removed. With a view model and the device still
        /// valid, it is refreshed with updateGrafic. With no view model and the device valid, one
        /// is added. With no view model and the device invalid, nothing happens.
        /// </summary>
        public void UpdateRegionBy(IEnumerable<Device> devices, bool updateGrafic)
        {
            foreach (var device in devices)
            {
                var deviceViewModel =
                    NetworkComponents.FirstOrDefault(
                        viewModel => viewModel.GetNetworkComponent() as Device == device);
                // Placement is read from the core's network properties before checking existence.
                // Both flags must be true for a device to stay or appear on the canvas.
                var placed = _configuratorCore.GetNetworkProperties(device).IsPlaced;
                var belongsToSolution = _configuratorCore.SolutionGraph.Exists(device);
                if (deviceViewModel != null)
                {
                    if (!belongsToSolution || !placed)
                    {
                        deviceViewModel.Dispose();
                        NetworkComponents.Remove(deviceViewModel);
                    }
                    else
                    {
                        var dvm = deviceViewModel as DeviceViewModel;
                        dvm?.Refresh(updateGrafic);
                    }
                }
                else if (belongsToSolution && placed)
                {
                    NetworkComponents.Add(new DeviceViewModel(_configuratorCore.ChangeTracking, _configuratorCore.SolutionGraph, device));
                }
            }
        }

        public void UpdateRegionBy(IEnumerable<IConnector> connectors)
        {
        }

        /// <summary>
        /// Existence is tested by reference against the graph's nodes. A known medium that left the
        /// graph is removed. A known one still present is refreshed and cascades to its physical
        /// connections. An unknown one still present is added without that cascade.
        /// </summary>
        public void UpdateRegionBy(IEnumerable<ITransmissionMedium> transmissionMediums)
        {
            foreach (var transmissionMedium in transmissionMediums)
            {
                var transmissionMediumViewModel =
                    NetworkComponents.FirstOrDefault(
                        viewModel => viewModel.GetNetworkComponent() == transmissionMedium);
                var viewModel = transmissionMediumViewModel as TransmissionMediumViewModel;
                var medium = transmissionMedium;
                var belongsToSolution =
                    _configuratorCore.SolutionGraph.Exists(node => node == medium as Identifiable);
                if (viewModel != null)
                {
                    if (!belongsToSolution)
                    {
                        viewModel.Dispose();
                        NetworkComponents.Remove(viewModel);
                    }
                    else
                    {
                        viewModel.Refresh();
                        var physicalConnections =
                            _configuratorCore.SolutionGraph.GetPhysicalConnections(transmissionMedium);
                        UpdateRegionBy(physicalConnections);
                    }
                }
                else if (belongsToSolution)
                {
                    NetworkComponents.Add(new TransmissionMediumViewModel(medium));
                }
            }
        }

        /// <summary>
        /// isNew is set both when a connection's view model is removed and when one is added. In
        /// either case the connection's network and interface endpoints are refreshed if they still
        /// exist. For a new connection L of network N: L is added, N is refreshed, and N's
        /// connections come back here. L then already has a view model, so it is only refreshed and
        /// the recursion ends.
        /// </summary>
        public void UpdateRegionBy(IEnumerable<LogicalConnection> logicalConnections)
        {
            foreach (var logicalConnection in logicalConnections)
            {
                var logicalConnectionViewModel =
                    NetworkComponents.FirstOrDefault(
                        viewModel => viewModel.GetNetworkComponent() as LogicalConnection == logicalConnection);
                var viewModel = logicalConnectionViewModel as LogicalConnectionViewModel;
                var belongsToSolution =
                    _configuratorCore.SolutionGraph.Exists(logicalConnection);
                var isNew = false;
                if (viewModel != null)
                {
                    if (!belongsToSolution)
                    {
                        viewModel.Dispose();
                        NetworkComponents.Remove(viewModel);
                        isNew = true;
                    }
                    else
                    {
                        viewModel.Refresh();
                    }
                }
                else if (belongsToSolution)
                {
                    NetworkComponents.Add(new LogicalConnectionViewModel(logicalConnection));
                    isNew = true;
                }

                if (!isNew)
                {
                    continue;
                }
                
                if (_configuratorCore.SolutionGraph.Exists(logicalConnection.Network))
                {
                    // The array is inferred as Network[], which selects the network overload.
                    UpdateRegionBy(new[]{logicalConnection.Network});
                }
                //update new logical connection points
                if (_configuratorCore.SolutionGraph.Exists(logicalConnection.NetworkInterface))
                {
                    // The explicit GraphElement array selects the overload that refreshes the
                    // interface view model nested inside its device.
                    UpdateRegionBy(new GraphElement[] { logicalConnection.NetworkInterface });
                }
            }
        }

        /// <summary>
        /// A network that left the graph is also removed from the core's selection, so the
        /// selection holds no deleted network. A network still present is refreshed together with
        /// its logical connections, and an unknown one is added.
        /// </summary>
        public void UpdateRegionBy(IEnumerable<Network> networks)
        {
            foreach (var network in networks)
            {
                var networkViewModel =
                    NetworkComponents.FirstOrDefault(viewModel => viewModel.GetNetworkComponent() as Network == network);
                var viewModel = networkViewModel as NetworkViewModel;
                var belongsToSolution =
                    _configuratorCore.SolutionGraph.Exists(network);
                if (viewModel != null)
                {
                    if (!belongsToSolution)
                    {
                        viewModel.Dispose();
                        NetworkComponents.Remove(viewModel);
                        _configuratorCore.RemoveSelectedIdentifiable(network);
                    }
                    else
                    {
                        viewModel.Refresh();
                        var logicalConnections = NetworkHelper.GetLogicalConnections(_configuratorCore.SolutionGraph, network);
                        UpdateRegionBy(logicalConnections);
                    }
                }
                else if (belongsToSolution)
                {
                    NetworkComponents.Add(new NetworkViewModel(network));
                }
            }
        }

        /// <summary>
        /// Refreshes only interface and port view models nested in device view models, stopping at
        /// the first device that contains the element. It never adds or removes view models;
        /// elements found in no device are ignored.
        /// </summary>
        public void UpdateRegionBy(IEnumerable<GraphElement> networkComponents)
        {
            foreach (var networkComponent in networkComponents)
            {
                foreach (var deviceViewModel in NetworkComponents.OfType<DeviceViewModel>())
                {
                    var networkComponentViewModel =
                        deviceViewModel.NetworkComponents.FirstOrDefault(
                            viewModel =>
                                (viewModel is NetworkInterfaceViewModel) &&
                                (viewModel as NetworkInterfaceViewModel).NetworkInterface == networkComponent ||
                                (viewModel is PortViewModel) &&
                                (viewModel as PortViewModel).Port == networkComponent);
                    if (networkComponentViewModel != null)
                    {
                        networkComponentViewModel.Refresh();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as logical connections. A refreshed connection also refreshes
        /// the port NetworkHelper.GetPort resolves for it. An added or removed one refreshes its
        /// transmission medium and its source when they still exist. A new connection C on medium M
        /// refreshes M, which cascades back here. C then already has a view model, so isNew stays
        /// false and the recursion stops.
        /// </summary>
        public void UpdateRegionBy(IEnumerable<PhysicalConnection> physicalConnections)
        {
            foreach (var physicalConnection in physicalConnections)
            {
                var physicalConnectionViewModel =
                    NetworkComponents.FirstOrDefault(
                        viewModel => viewModel.GetNetworkComponent() as PhysicalConnection == physicalConnection);
                var viewModel = physicalConnectionViewModel as PhysicalConnectionViewModel;
                var belongsToSolution =
                    _configuratorCore.SolutionGraph.Exists(physicalConnection);
                
                var isNew = false;
                if (viewModel != null)
                {
                    if (!belongsToSolution)
                    {
                        viewModel.Dispose();
                        NetworkComponents.Remove(viewModel);

                        isNew = true;
                    }
                    else
                    {
                        viewModel.Refresh();

                        var port = NetworkHelper.GetPort(_configuratorCore.SolutionGraph, physicalConnection);
                        UpdateRegionBy(new GraphElement[] { port });
                    }
                }
                else if (belongsToSolution)
                {
                    NetworkComponents.Add(new PhysicalConnectionViewModel(physicalConnection));
                    isNew = true;
                }

                if (!isNew)
                {
                    continue;
                }
                //update new network interfaces
                if (_configuratorCore.SolutionGraph.Exists(node => node == physicalConnection.TransmissionMedium))
                {
                    UpdateRegionBy(new ITransmissionMedium[] { physicalConnection.TransmissionMedium });
                }

                // If the source is no longer in the graph, only the medium update above applies.
                if (!_configuratorCore.SolutionGraph.Exists(node => node == physicalConnection.Source as Identifiable))
                {
                    continue;
                }

                // The source decides the overload. An interface goes to the nested view model
                // refresh and a connector to the connector overload. Any other source type throws
                // NetworkConfiguratorException.
                if (physicalConnection.Source is NetworkInterface)
                {
                    UpdateRegionBy(new GraphElement[] { physicalConnection.Source as NetworkInterface });
                }
                else if (physicalConnection.Source is IConnector)
                {
                    UpdateRegionBy(new[] { physicalConnection.Source as IConnector });
                }
                else
                {
                    throw new NetworkConfiguratorException("Unknown connection source.");
                }
            }
        }

        #region IDataReceiver implement...

        /// <summary>
        /// Accepts any IEnumerable&lt;ChooserValueObject&gt;, including an empty one; null and
        /// every other type are rejected.
        /// </summary>
        public bool CanReceiveData(object data)
        {
            var value = data as IEnumerable<ChooserValueObject>;

            if (value == null)
            {
                return false;
            }

            return true;
        }

        public void ReceiveData(object data)
        {
        }

        #endregion

        #region ...methods...

        /// <summary>
        /// Returns the networks the solution graph associates with the device, without filtering by
        /// placement or visibility.
        /// </summary>
        private IEnumerable<Network> GetNetworksFrom(Device selectedDevice)
        {
            return _configuratorCore.SolutionGraph.GetNetworks(selectedDevice);
        }

        /// <summary>
        /// Returns the transmission media the solution graph associates with the device, straight
        /// from the graph.
        /// </summary>
        private IEnumerable<ITransmissionMedium> GetTransmissionMediumsFrom(Device selectedDevice)
        {
            return _configuratorCore.SolutionGraph.GetTransmissionMediums(selectedDevice);
        }

        #endregion

        #endregion
    }
}
