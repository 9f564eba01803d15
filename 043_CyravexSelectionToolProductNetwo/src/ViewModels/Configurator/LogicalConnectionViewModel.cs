/*
 * Presents one logical connection between a network interface and its network as a vertical
 * connector in the configurator. It works out whether the connector is shown and, if so, its Y,
 * Height and X from the layout positions of the interface and the network. It follows the
 * configurator selection and offers a command to unplug the interface. It also accepts a dropped
 * NetworkInterfaceViewModel and connects that interface to this connection's network. The
 * constructor runs RefreshNetworkingProperties before RegistCommands, so the first geometry pass
 * finds no command to notify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator {
    public class LogicalConnectionViewModel : ConfiguratorBaseViewModel, IDataReceiver {
        /// <summary>
        /// Cached result of IoControllerHelper.IsProfinetIoSystem for this connection; it is
        /// refreshed at construction and on Refresh, but not while a drag is in progress.
        /// </summary>
        private bool _isProfinetIoSystem;
        private LogicalConnection _logicalConnection;
        private bool _visibility;

        public LogicalConnectionViewModel(LogicalConnection logicalConnection) {
            _logicalConnection = logicalConnection;
            RefreshNetworkingProperties();
            RegistCommands();
            RefreshIsProfinetIoSystem();
        }

        public bool IsProfinetIoSystem {
            get => _isProfinetIoSystem;
            set {
                // Skips the change notification when the value is unchanged, so repeated refreshes
                // do not fire PropertyChanged.
                if(value.Equals(_isProfinetIoSystem)) {
                    return;
                }

                _isProfinetIoSystem = value;
                RaisePropertyChanged(() => IsProfinetIoSystem);
            }
        }

        public string MenuItemUnplugFromNetworkTextId {
            get {
                // Maps the network type to the text id for the unplug menu item; a null or unknown
                // type gives an empty id.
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

        /// <summary>
        /// Null once Dispose has cleared the connection.
        /// </summary>
        public string NetworkType => _logicalConnection?.Network.NetworkType;

        public DelegateCommand RemoveConnectionCommand { get; private set; }

        public override bool Visibility {
            get => _visibility;
            // Raises PropertyChanged on every assignment, even when the value is the same.
            protected internal set {
                _visibility = value;
                RaisePropertyChanged(() => Visibility);
            }
        }

        public override void Dispose() {
            base.Dispose();

            _logicalConnection = null;
        }

        public override object GetNetworkComponent() {
            return _logicalConnection;
        }

        private void OnRemoveConnectionCommand() {
            // Unplugs only this connection's interface from its network.
            new DisconnectNetworkInterfaceCommand {NetworkInterfaces = {_logicalConnection.NetworkInterface}}.Execute(null);
        }

        public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects) {
            // The connector counts as selected when the selection holds the connection itself, its
            // network or its interface; the first match wins and the rest are not checked.
            if(ConfiguratorCore.SelectedObjects.OfType<LogicalConnection>().Contains(_logicalConnection)) {
                if(!IsSelected) {
                    IsSelected = true;
                }

                return;
            }

            if(ConfiguratorCore.SelectedObjects.OfType<Network>().Contains(_logicalConnection.Network)) {
                if(!IsSelected) {
                    IsSelected = true;
                }

                return;
            }

            if(ConfiguratorCore.SelectedObjects.OfType<NetworkInterface>().Contains(_logicalConnection.NetworkInterface)) {
                if(!IsSelected) {
                    IsSelected = true;
                }

                return;
            }

            IsSelected = false;
        }

        public override void Refresh() {
            RefreshNetworkingProperties();

            // Geometry is always updated, but the Profinet IO system check is skipped while
            // dragging.
            if(ConfiguratorCore.IsDragging) {
                return;
            }

            RefreshIsProfinetIoSystem();
        }

        private void RefreshIsProfinetIoSystem() {
            IsProfinetIoSystem = IoControllerHelper.IsProfinetIoSystem(ConfiguratorCore.SolutionGraph, _logicalConnection);
        }

        /// <summary>
        /// Hides the connector unless all of these hold: the network exists and has
        /// NetworkingVisibility, the interface exists, it has a parent Device, and that device's
        /// network properties report Visibility true (null counts as hidden).
        /// </summary>
        public sealed override void RefreshNetworkingProperties() {
            if(null == _logicalConnection.Network || !_logicalConnection.Network.NetworkingVisibility) {
                Visibility = false;
                return;
            }

            NetworkInterface logicalNetworkInterface = _logicalConnection.NetworkInterface;

            if(null == logicalNetworkInterface) {
                Visibility = false;
                return;
            }

            Device device = ConfiguratorCore.SolutionGraph.GetParent<Device>(logicalNetworkInterface);

            if(null == device) {
                Visibility = false;
                return;
            }

            bool?networkVisibility = ConfiguratorCore.GetNetworkProperties(device).Visibility;
            if(!networkVisibility.HasValue || !networkVisibility.Value) {
                Visibility = false;
                return;
            }

            Visibility = true;
            // The remove command can run only while Visibility is true, so it is re-evaluated
            // here; the hidden branches return before this call.
            RemoveConnectionCommand?.RaiseCanExecuteChanged();

            double yNetworkInterface = ConfiguratorLayoutHelper.GetAbsoluteYPosition(logicalNetworkInterface);
            double yNetworkInterface2 = yNetworkInterface + ConfiguratorLayoutHelper.GetHeight(logicalNetworkInterface);
            double yNetwork = ConfiguratorLayoutHelper.GetAbsoluteYPosition(_logicalConnection.Network);

            // Example: the interface top is 100 with height 20, so its bottom is 120. A network at
            // 110 gives Y 110 and Height 0. A network at 150 gives Y 120 and Height 150-120+6 =
            // 36. A network at 50 gives Y 50 and Height 100+2-50 = 52. A network at exactly 100
            // falls to the last branch and gives Height 2.
            if(yNetwork > yNetworkInterface && yNetwork < yNetworkInterface2) {
                Y = yNetwork;
                Height = 0;
            } else if(yNetwork >= yNetworkInterface2) {
                // Network is under interface => unten raus
                Y = yNetworkInterface2;
                Height = yNetwork - Y + 6;
            } else {
                // Network is above interface => oben raus
                Y = yNetwork;
                Height = yNetworkInterface + 2 - Y;
            }

            // Centres the connector on the interface: a left edge of 200 and a width of 40 give X
            // = 220.
            X = ConfiguratorLayoutHelper.GetAbsoluteXPosition(logicalNetworkInterface) + (ConfiguratorLayoutHelper.GetWidth(logicalNetworkInterface) / 2);
        }

        public sealed override void RegistCommands() {
            // Can-execute reads Visibility, so hidden connectors cannot be removed.
            RemoveConnectionCommand = new DelegateCommand(OnRemoveConnectionCommand, () => Visibility);
        }

        public override void UnregistCommands() {
            // Later calls use ?. on the command, so a null command after this is tolerated.
            RemoveConnectionCommand = null;
        }

        #region Implementation of IDataReceiver

        /// <summary>
        /// Accepts only NetworkInterfaceViewModel drops. DC 24 V is matched only with DC 24 V. It
        /// is refused on a redundancy network and refused when both the network and the dropped
        /// interface already have a power supply. Other types must match, except that an Ethernet
        /// network also accepts a Profinet interface.
        /// </summary>
        public bool CanReceiveData(object data) {
            NetworkInterfaceViewModel networkInterfaceVm = data as NetworkInterfaceViewModel;
            if(null == networkInterfaceVm) {
                return false;
            }

            if(NetworkType == "Dc24Volt" || networkInterfaceVm.NetworkType == "Dc24Volt") {
                if(NetworkType != networkInterfaceVm.NetworkType) {
                    return false;
                }

                if(Dc24VoltNetworkHelper.IsRedundancyNetwork(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService,
                    _logicalConnection.Network)) {
                    return false;
                }

                bool networkHasDc24VoltExporter =
                    Core.Dc24VoltConfiguratorHelper.HasPowerSupply(ConfiguratorCore, _logicalConnection.Network);
                bool interfaceHasDc24VoltExporter =
                    Core.Dc24VoltConfiguratorHelper.HasPowerSupply(ConfiguratorCore,
                        networkInterfaceVm.NetworkInterface);
                return !(networkHasDc24VoltExporter && interfaceHasDc24VoltExporter);
            }

            return NetworkType == networkInterfaceVm.NetworkType 
                || (NetworkType == "Ethernet" && networkInterfaceVm.NetworkType == "Profinet");
        }

        public void ReceiveData(object data) {
            NetworkInterfaceViewModel networkInterfaceVm = data as NetworkInterfaceViewModel;
            if(null == networkInterfaceVm) {
                return;
            }

            // Repeats the drop rules, so a direct call cannot bypass them.
            if(!CanReceiveData(data)) {
                return;
            }

            // Connects the dropped interface to this connection's existing network, not to a new
            // one.
            new ConnectWithNetworkCommand {
                LeftConnection = new LogicalConnectionMetaInfo {
                    NetworkInterface = networkInterfaceVm.NetworkInterface
                },
                Network = new LogicalConnectionMetaInfo {
                    Network = _logicalConnection.Network
                }
            }.Execute(null);
        }

        #endregion
    }
}
