/*
 * Presents one network interface in the configurator. It caches the logical and physical
 * connections found for it in the solution graph, and its labels (network, address, running mode)
 * stay null unless it is connected. It offers commands to create a network, unplug, export a
 * hardware configuration and add a connected AS-i slave. It serves as both drag source and drop
 * target: Data hands out the view model itself, and a receiver checks CanReceiveData before
 * calling ConfiguratorCore.ConnectNetwork. Refresh re-reads the connections before re-evaluating
 * the commands, so can-execute sees the current graph.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator {
    public class NetworkInterfaceViewModel : ConfiguratorBaseViewModel, IDataSender, IDataReceiver {
        /// <summary>
        /// CheckConnection fills this with the same GetLogicalConnection lookup used for
        /// _logicalConnection.
        /// </summary>
        private LogicalConnection _dc24VoltConnection;
        private LogicalConnection _logicalConnection;
        private NetworkInterface _networkInterface;
        private PhysicalConnection _physicalConnection;

        public NetworkInterfaceViewModel(NetworkInterface networkInterface, IGraphicPresenterArea component) {
            // Sets the base layout flags before anything else runs; AllowNegativeY is set last,
            // after the commands are created.
            NotifyPositionChanged = false;
            _networkInterface = networkInterface;
            GraphicPresenter = component;
            CheckConnection();
            RegistCommands();
            // Forwards size or position changes of the interface to the layout helper, so
            // dependent layout can follow.
            SizeAndPositionChanged = () => {
                ConfiguratorLayoutHelper.PositionChanged(_networkInterface);
            };
            // Created here rather than in RegistCommands, so UnregistCommands leaves it assigned.
            HwConfigExportCommand = new DelegateCommand(OnHwConfigExportCommandExecute, OnHwConfigExportCommandCanExecute);
            AllowNegativeY = true;
        }

        public DelegateCommand CreateConnectedAsiSlaveCommand { get; private set; }
        public DelegateCommand CreateNetworkCommand { get; private set; }
        public IGraphicPresenterArea GraphicPresenter { get; private set; }
        public DelegateCommand HwConfigExportCommand { get; private set; }
        public bool IsBlockedByRedundancy { get; set; }
        /// <summary>
        /// True when the core reports a connection, or when IsBlockedByRedundancy has been set from
        /// outside, even with no connection.
        /// </summary>
        public bool IsConnected => ConfiguratorCore.GetConnectionStatus(this) || IsBlockedByRedundancy;

        public string MenuItemNewNetworkTextId {
            get {
                // Text id for the "new network" menu item; a null or unknown type gives an empty
                // id.
                switch(NetworkType) {
                    case "Ethernet":
                        return "NetworkViewer.Properties.NewEthernet";
                    case "Profibus":
                        return "NetworkViewer.Properties.NewProfibus";
                    case "Profinet":
                        return "NetworkViewer.Properties.NewProfinet";
                    case "AsInterface":
                        return "NetworkViewer.Properties.NewAsInterface";
                    case "Dc24Volt":
                        return "NetworkViewer.Dc24Volt.NewDc24Volt";
                    case "Wireless":
                        return "NetworkViewer.Wireless.NewWireless";
                    default:
                        return string.Empty;
                }
            }
        }

        public string MenuItemUnplugFromNetworkTextId {
            get {
                // Same mapping as the unplug menu text in LogicalConnectionViewModel.
                switch(NetworkType) {
                    case "Ethernet":
                        return "NetworkViewer.Properties.UnplugEthernet";
                    case "Profibus":
                        return "NetworkViewer.Properties.UnplugProfibus";
                    case "Profinet":
                        return "NetworkViewer.Properties.UnplugProfinet";
                    case "AsInterface":
                        return "NetworkViewer.Properties.UnplugAsInterface";
                    case "Dc24Volt":
                        return "NetworkViewer.Dc24Volt.UnplugDc24Volt";
                    case "Wireless":
                        return "NetworkViewer.Wireless.UnplugWireless";
                    default:
                        return string.Empty;
                }
            }
        }

        internal NetworkInterface NetworkInterface => _networkInterface;

        public string NetworkInterfaceName => null != _networkInterface ? _networkInterface.Name : null;

        public string NetworkName {
            get {
                if(null == _networkInterface || !IsConnected || null == _logicalConnection) {
                    return null;
                }

                // This assumes that whenever the _logicalConnection set by CheckConnection is
                // present, it has a network.
                return $"{ConfiguratorCore.LocaleText.GetText("NetworkViewer.Properties.Network")}: {_logicalConnection.Network.Name}";
            }
        }

        public string NetworkType => null != _networkInterface ? _networkInterface.NetworkType : null;

        /// <summary>
        /// A Dc24VoltInterfaceType property takes precedence and selects a tooltip text id.
        /// Otherwise the localized "network type" label is joined with the product id text of
        /// AdditionalNetworkInformation if that is set, or of NetworkType if it is not.
        /// </summary>
        public string NetworkTypeName {
            get {
                if(null == _networkInterface) {
                    return null;
                }

                object dc24VoltInterfaceType = _networkInterface.GetProperty("Dc24VoltInterfaceType");
                if(null != dc24VoltInterfaceType) {
                    return ConfiguratorCore.LocaleText.GetText("NetworkInterface.ToolTip." + dc24VoltInterfaceType);
                }

                CultureInfo culture = ConfiguratorCore.LocaleAppComponent.CurrentCulture;
                IProductService productService = ConfiguratorCore.ProductService;
                string networkTyp = ConfiguratorCore.LocaleText.GetText("NetworkViewer.Properties.NetworkTyp");

                object additionalNetworkInformation = _networkInterface.GetProperty("AdditionalNetworkInformation");
                return null == additionalNetworkInformation
                    ? networkTyp + " " + productService.GetIdText(NetworkType, culture, false)
                    : networkTyp + " " + productService.GetIdText(additionalNetworkInformation.ToString(), culture, false);
            }
        }

        public string PortAddress {
            get {
                if(null == _networkInterface || !IsConnected) {
                    return null;
                }

                // Produces "<localized Address label>: <address>", and only while connected.
                return $"{ConfiguratorCore.LocaleText.GetText("NetworkViewer.Properties.Address")}: {_networkInterface.Address}";
            }
        }

        public DelegateCommand RemoveConnectionCommand { get; private set; }

        public string RunningMode {
            get {
                // The running mode is itself a text key and is localized before display; it is
                // null when not connected or when the mode is empty.
                if(null == _networkInterface || !IsConnected || string.IsNullOrEmpty(_networkInterface.RunningMode)) {
                    return null;
                }

                return
                    $"{ConfiguratorCore.LocaleText.GetText("NetworkViewer.Properties.RunningMode")}: {ConfiguratorCore.LocaleText.GetText(_networkInterface.RunningMode)}";
            }
        }

        public Action SizeAndPositionChanged { get; set; }
        /// <summary>
        /// An auto-property with no change notification, unlike LogicalConnectionViewModel.
        /// </summary>
        public override bool Visibility { get; protected internal set; }

        private void CheckConnection() {
            if(null == _networkInterface) {
                return;
            }

            // Re-reads both connections from the graph on every call and then notifies
            // IsConnected; it does nothing after Dispose.
            _logicalConnection = NetworkHelper.GetLogicalConnection(ConfiguratorCore.SolutionGraph, _networkInterface);
            _physicalConnection = NetworkHelper.GetPhysicalConnection(ConfiguratorCore.SolutionGraph, _networkInterface);
            _dc24VoltConnection = NetworkHelper.GetLogicalConnection(ConfiguratorCore.SolutionGraph, _networkInterface);
            RaisePropertyChanged(() => IsConnected);
        }

        /// <summary>
        /// Verbindet die <see cref="NetworkInterface"/> der aktuellen <see cref="NetworkInterfaceViewModel"/>-Instanz mit der 
        /// <see cref="NetworkInterface"/> der angegebenen <see cref="NetworkInterfaceViewModel"/>-Instanz.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="receiveNetworkInterfaceVm"/> ist <see langword="null"/></exception>
        public void ConnectLogical(NetworkInterfaceViewModel receiveNetworkInterfaceVm) {
            if(null == receiveNetworkInterfaceVm) {
                throw new ArgumentNullException(nameof(receiveNetworkInterfaceVm));
            }

            ConnectWithNetworkCommand connectWithNetworkCommand = new ConnectWithNetworkCommand();
            // A new network with a computed Y position is set only when neither interface is
            // connected yet; otherwise the Network info is left unset.
            if(!receiveNetworkInterfaceVm.IsConnected && !IsConnected) {
                List<NetworkInterface> networkInterfaces = new List<NetworkInterface>(new[] {
                    NetworkInterface,
                    receiveNetworkInterfaceVm.NetworkInterface
                });

                connectWithNetworkCommand.Network = new LogicalConnectionMetaInfo {
                    YPosition = ConfiguratorLayoutHelper.FindNetworkYPosition(ConfiguratorCore.SolutionGraph, networkInterfaces)
                };
            }

            connectWithNetworkCommand.LeftConnection = new LogicalConnectionMetaInfo
            {
                NetworkInterface = _networkInterface
            };
            connectWithNetworkCommand.RightConnection = new LogicalConnectionMetaInfo {
                NetworkInterface = receiveNetworkInterfaceVm.NetworkInterface
            };

            // Check for self loop
            Network leftNetwork = ConfiguratorCore.SolutionGraph.GetNetwork(_networkInterface);
            Network rightNetwork =
                ConfiguratorCore.SolutionGraph.GetNetwork(receiveNetworkInterfaceVm.NetworkInterface);
            // Skips the command when both interfaces already share the same network. It runs when
            // either interface has no network or when their networks differ.
            if(null == leftNetwork || null == rightNetwork || leftNetwork != rightNetwork) {
                connectWithNetworkCommand.Execute(null);
            }
        }

        public override void Dispose() {
            base.Dispose();

            // Clears every model reference; the commands then guard against the null interface.
            _networkInterface = null;
            _logicalConnection = null;
            _physicalConnection = null;
            _dc24VoltConnection = null;
        }

        public override object GetNetworkComponent() {
            return _networkInterface;
        }

        private bool OnCreateNetworkCommandCanExecute() {
            // Enabled only while the interface is in no network.
            return null == ConfiguratorCore.SolutionGraph.GetNetwork(_networkInterface);
        }

        private void OnCreateNetworkCommandExecute() {
            if(null == _networkInterface) {
                return;
            }

            // Places a new network at a Y position found for this interface alone and attaches the
            // interface as the only left connection.
            ConnectWithNetworkCommand connectWithNetworkCommand = new ConnectWithNetworkCommand {
                LeftConnection = new LogicalConnectionMetaInfo {
                    NetworkInterface = _networkInterface
                },
                Network = new LogicalConnectionMetaInfo {
                    YPosition = ConfiguratorLayoutHelper.FindNetworkYPosition(ConfiguratorCore.SolutionGraph, new List<NetworkInterface>(new[] { _networkInterface }))
                }
            };

            connectWithNetworkCommand.Execute(null);
        }

        private bool OnHwConfigExportCommandCanExecute() {
            if(null == _networkInterface) {
                return false;
            }

            // Delegates to a fresh HwConfigExportCommand for the interface; false after Dispose.
            return new HwConfigExportCommand {
                Identifiable = _networkInterface
            }.CanExecute(null);
        }

        private void OnHwConfigExportCommandExecute() {
            if(null == _networkInterface) {
                return;
            }

            new HwConfigExportCommand {
                Identifiable = _networkInterface
            }.Execute(null);
        }

        private bool OnRemoveConnectionCommandCanExecute() {
            // Enabled only when the interface is in a network and that network is not a DC 24 V
            // redundancy network.
            Network network = ConfiguratorCore.SolutionGraph.GetNetwork(_networkInterface);
            if(null == network) {
                return false;
            }

            return !Dc24VoltNetworkHelper.IsRedundancyNetwork(ConfiguratorCore.SolutionGraph,
                ConfiguratorCore.ProductService, network);
        }

        private void OnRemoveConnectionCommandExecute() {
            if(null == _networkInterface) {
                return;
            }

            new DisconnectNetworkInterfaceCommand {NetworkInterfaces = {_networkInterface}}.Execute(null);
        }

        public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects) {
            // Selected only when the interface itself is in the core selection.
            if(ConfiguratorCore.SelectedObjects.OfType<NetworkInterface>().Contains(_networkInterface)) {
                if(!IsSelected) {
                    IsSelected = true;
                }

                return;
            }

            IsSelected = false;
        }

        public override void Refresh() {
            // Order matters: connections are re-read before the command can-execute states are
            // re-evaluated.
            RaisePropertyChanged(() => NetworkInterfaceName);
            CheckConnection();
            RefreshNetworkingProperties();
        }

        public override void RefreshNetworkingProperties() {
            // Uses ?. because UnregistCommands may have cleared the commands.
            CreateNetworkCommand?.RaiseCanExecuteChanged();
            RemoveConnectionCommand?.RaiseCanExecuteChanged();
        }

        public sealed override void RegistCommands() {
            CreateNetworkCommand = new DelegateCommand(OnCreateNetworkCommandExecute, OnCreateNetworkCommandCanExecute);
            RemoveConnectionCommand = new DelegateCommand(OnRemoveConnectionCommandExecute,
                OnRemoveConnectionCommandCanExecute);
            CreateConnectedAsiSlaveCommand = new DelegateCommand(OnCreateConnectedAsiSlaveCommandExecute, OnCreateConnectedAsiSlaveCommandCanExecute);
        }

        public override void UnregistCommands() {
            // Clears only these two commands; the AS-i slave and hardware export commands stay
            // assigned.
            CreateNetworkCommand = null;
            RemoveConnectionCommand = null;
        }

        #region Implementation of IDataSender

        public LogicalConnection Dc24VoltConnection {
            get => _dc24VoltConnection;
            set => _dc24VoltConnection = value;
        }

        public LogicalConnection LogicalConnection {
            get => _logicalConnection;
            set => _logicalConnection = value;
        }

        public PhysicalConnection PhysicalConnection {
            get => _physicalConnection;
            set => _physicalConnection = value;
        }

        public bool HasData => null != _networkInterface;


        /// <summary>
        /// The sender hands out itself, so receivers cast the payload back to
        /// NetworkInterfaceViewModel.
        /// </summary>
        public object Data => this;

        #endregion

        private bool OnCreateConnectedAsiSlaveCommandCanExecute() {
            // Offered only for AS-Interface interfaces.
            return _networkInterface.NetworkType == "AsInterface";
        }

        private void OnCreateConnectedAsiSlaveCommandExecute() {
            // Re-checks the rule so that a direct execute on another type does nothing.
            if (!OnCreateConnectedAsiSlaveCommandCanExecute()) {
                return;
            }

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(new AsiChooserPopupViewModel(ConfiguratorCore, _networkInterface));
        }

        public bool CanReceiveData(object data) {
            NetworkInterfaceViewModel networkVm = data as NetworkInterfaceViewModel;
            // Rejects non-interface payloads and a drop onto itself.
            if(null == networkVm || this == networkVm) {
                return false;
            }

            // DC 24 V pairs only with DC 24 V. Neither interface may be a redundancy interface,
            // and both may not already have a power supply.
            if(NetworkType == "Dc24Volt" || networkVm.NetworkType == "Dc24Volt") {
                if(NetworkType != networkVm.NetworkType) {
                    return false;
                }

                if(Dc24VoltNetworkHelper.IsRedundancyNetworkInterface(ConfiguratorCore.SolutionGraph,
                    ConfiguratorCore.ProductService, NetworkInterface)) {
                    return false;
                }

                if(Dc24VoltNetworkHelper.IsRedundancyNetworkInterface(ConfiguratorCore.SolutionGraph,
                    ConfiguratorCore.ProductService, networkVm.NetworkInterface)) {
                    return false;
                }

                bool thisHasDc24VoltExporter = Core.Dc24VoltConfiguratorHelper.HasPowerSupply(ConfiguratorCore, NetworkInterface);
                bool networkVmHasDc24VoltExporter =
                    Core.Dc24VoltConfiguratorHelper.HasPowerSupply(ConfiguratorCore, networkVm.NetworkInterface);
                return !(thisHasDc24VoltExporter && networkVmHasDc24VoltExporter);
            }

            if(NetworkType == networkVm.NetworkType) {
                return true;
            }

            // Example: dropping a Profinet interface onto an Ethernet one is allowed when the
            // Profinet interface has no network or sits on an Ethernet network; on a Profinet
            // network it is refused.
            if(NetworkType == "Ethernet" && networkVm.NetworkType == "Profinet") {
                Cyravex.Business.SelectionTool.Model.Network.Network network = ConfiguratorCore.SolutionGraph.GetNetwork(networkVm.NetworkInterface);
                if(null == network || network.NetworkType == "Ethernet") {
                    return true;
                }
            }

            // This is the mirror case, and it checks this Profinet interface's network instead.
            if(NetworkType == "Profinet" && networkVm.NetworkType == "Ethernet") {
                Cyravex.Business.SelectionTool.Model.Network.Network network = ConfiguratorCore.SolutionGraph.GetNetwork(NetworkInterface);
                if(null == network || network.NetworkType == "Ethernet") {
                    return true;
                }
            }

            return false;
        }

        public void ReceiveData(object data) {
            NetworkInterfaceViewModel networkVm = data as NetworkInterfaceViewModel;
            if(null == networkVm || this == networkVm) {
                return;
            }

            if(!CanReceiveData(data)) {
                return;
            }

            // The dragged interface is passed first and this receiving interface second.
            ConfiguratorCore.ConnectNetwork(networkVm, this);
        }
    }
}
