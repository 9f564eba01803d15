/*
 * Presents one device port in the physical diagram as both a drag source and a drop target.
 * Dropping a port on another port of the same network type passes both ports to the core, which
 * opens the medium chooser for a new connection. Whether the port is connected is read from the
 * core's solution graph on demand. Refresh and RefreshNetworkingProperties re-raise that state and
 * re-query the remove command. Once disposed, the port reference is null, so HasData and
 * CanReceiveData turn false.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    /// <summary>
    /// A port of a device in the physical view. Dropping one port on another of the same network
    /// type asks for the cable that connects them.
    /// </summary>
    public class PortViewModel : ConfiguratorBaseViewModel, IDataSender, IDataReceiver
    {
        private Port _port;

        public PortViewModel(Port port, IGraphicPresenterArea component)
        {
            NotifyPositionChanged = false;
            _port = port;
            GraphicPresenter = component;
            AllowNegativeY = true;
            // RegistCommands is a sealed override, so this constructor call runs this class's
            // version and no derived class can replace it.
            RegistCommands();
        }

        public object Data => this;

        public IGraphicPresenterArea GraphicPresenter { get; private set; }

        public bool HasData => null != _port;

        /// <summary>
        /// A port counts as connected when its plug carries a cable or wireless link.
        /// </summary>
        public bool IsConnected => null != _port?.Connector && ConfiguratorCore.SolutionGraph.GetTransmissionMediums(_port.Connector).Any();

        public string NetworkType => _port?.NetworkInterface?.NetworkType;

        internal Port Port => _port;

        public string PortName => _port?.Name;

        public DelegateCommand RemoveConnectionCommand { get; private set; }

        public override bool Visibility { get; protected internal set; }

        public bool CanReceiveData(object data)
        {
            var portVm = data as PortViewModel;
            // Rejects anything that is not a port, a drop on itself, and ports whose model is
            // gone, e.g. after Dispose.
            if (null == portVm || this == portVm || null == _port || null == portVm.Port)
            {
                return false;
            }

            // The comparison is an ordinal string match. Two ports without a network interface
            // both yield null and so count as matching.
            return NetworkType == portVm.NetworkType;
        }

        public override void Dispose()
        {
            base.Dispose();
            _port = null;
        }

        public override object GetNetworkComponent()
        {
            return _port;
        }

        public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects)
        {
            IsSelected = ConfiguratorCore.SelectedObjects.OfType<Port>().Contains(_port);
        }

        /// <summary>
        /// The dragged port becomes the left side of the new connection, this port the right one.
        /// </summary>
        public void ReceiveData(object data)
        {
            if (!CanReceiveData(data))
            {
                return;
            }

            var portVm = (PortViewModel)data;
            // The array order matters: it is the connection type, then the left (dragged) port,
            // then the right (target) port.
            ConfiguratorCore.RaiseOpenAdditionalInfoRequested(AdditionalInfoTypes.PhysicalInterfaceChooseMedium,
                new object[] { ConnectionConfigTypes.NewConnection, portVm.Port, _port });
        }

        /// <summary>
        /// Removes the cable or wireless link plugged into this port.
        /// </summary>
        private void OnRemoveConnectionCommandExecute()
        {
            new RemoveNetworkComponentsCommand
            {
                Ports = new[] { _port },
                PlacementLocation = ConfiguratorCore.ConvertConfiguratorType()
            }.Execute(null);
        }

        public override void Refresh()
        {
            RaisePropertyChanged(() => PortName);
            RefreshNetworkingProperties();
        }

        public override void RefreshNetworkingProperties()
        {
            RaisePropertyChanged(() => IsConnected);
            RemoveConnectionCommand?.RaiseCanExecuteChanged();
        }

        public sealed override void RegistCommands()
        {
            // The command is enabled only while IsConnected is true. RefreshNetworkingProperties
            // must be called after a connection changes so the button state follows.
            RemoveConnectionCommand = new DelegateCommand(OnRemoveConnectionCommandExecute, () => IsConnected);
        }

        public override void UnregistCommands()
        {
            // After this, RefreshNetworkingProperties finds no command, and its null-conditional
            // call is skipped.
            RemoveConnectionCommand = null;
        }
    }
}
