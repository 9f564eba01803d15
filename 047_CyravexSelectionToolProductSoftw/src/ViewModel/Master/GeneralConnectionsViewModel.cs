/*
 * Lists the connections that already exist for the device currently chosen in the
 * software-for-hardware context, and offers no add action because the add text id is null.
 * GetConnections gathers four sources lazily: graph connections whose source is the device, graph
 * connections whose target is the device, incoming connections of the device's articles, and
 * PROFINET IO system connections. Each result becomes a general SoftwareConnection with an empty
 * list of other devices. IsModuleVisible enumerates only up to the first result, while
 * RefreshConnections wraps every result in a SoftwareConnectionViewModel and clears the selection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Models;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.SoftwareConnections.Model;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    public class GeneralConnectionsViewModel : BaseMasterViewModel
    {
        public GeneralConnectionsViewModel() : base("GeneralConnections")
        {
        }

        public override string AddConnectionTextId => null;

        public override string DescriptionTextId2 => GeneralConnectionsDescription;

        protected override string SoftwareSelectorType => "GeneralConnections";

        /// <summary>
        ///   Filters the displaying connections.
        /// </summary>
        /// <param name="connections">The connections.</param>
        /// <returns>Connections.</returns>
        private static IEnumerable<Connection> FilterDisplayingConnections(IEnumerable<Connection> connections)
        {
            // Drops connections whose type is one of four fixed strings. Every other type,
            // including a null type, is kept.
            return connections.Where(c => c.ConnectionType != "IoLinkDevice" && c.ConnectionType != "ET200AL" && c.ConnectionType != "ConfigurationOptionAssignment" &&
                                          c.ConnectionType != "Sizer");
        }

        /// <summary>
        ///   Gets the connections.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>a connection.</returns>
        private IEnumerable<SoftwareConnection> GetConnections(Device device)
        { 
            // From this query, only entries whose Source id equals the device id are used, so the
            // Target end is taken as the partner device.
            var incomingDeviceConnections = FilterDisplayingConnections(SolutionGraph.GetConnections(device));
            foreach (var connection in incomingDeviceConnections)
            {
                // GetDevice returns null for a null or non-Device, non-Article target, so such
                // entries fail the condition below and are skipped.
                var connectedDevice = GetDevice(connection.Target as Identifiable);
                if (connection.Target != null && connection.Source.Id == device.Id && connectedDevice != null)
                {
                    yield return new SoftwareConnection(connection, connectedDevice, new List<Device>(), true);
                }
            }
  
            // Passing true mirrors the first query: entries are kept only when the device is the
            // Target, and the Source end becomes the partner.
            var outgoingDeviceConnections = FilterDisplayingConnections(SolutionGraph.GetConnections(device, true));
            foreach (var connection in outgoingDeviceConnections)
            {
                var connectedDevice = GetDevice(connection.Source as Identifiable);
                if (connection.Source != null && connection.Target.Id == device.Id && connectedDevice != null)
                {
                    yield return new SoftwareConnection(connection, connectedDevice, new List<Device>(), true);
                }
            }
          
            var deviceArticles = SolutionGraph.GetChildren<Article>(device);
            var outgoingArticleAddIns = deviceArticles.SelectMany(a => SolutionGraph.GetDirectIncomingConnections(a));
            foreach (var connection in FilterDisplayingConnections(outgoingArticleAddIns))
            {
                // The Source is used directly only when its exact runtime type is Device.
                // Otherwise its Device parent is looked up, and a null parent skips the
                // connection.
                var connectedDevice = connection.Source.GetType() == typeof(Device) ? (Device) connection.Source : SolutionGraph.GetParent<Device>(connection.Source);
                if (connectedDevice != null)
                {
                    yield return new SoftwareConnection(connection, connectedDevice, new List<Device>(), true);
                }
            }
            
            // PROFINET IO system connections are appended last, so they follow all graph and
            // article connections in the result order.
            foreach (var softwareConnection in GetProfinetIoSystemConnections(device))
            {
                yield return softwareConnection;
            }
        }
        
        /// <summary>
        /// Maps a connection end to a device: a Device is returned as is, an Article is resolved
        /// through SolutionGraph.GetDevice, and anything else, including null, gives null.
        /// </summary>
        private Device GetDevice(Identifiable identifiable)
        {
            if (identifiable is Device)
            {
                return (Device) identifiable;
            }
            if (identifiable is Article)
            {
                return SolutionGraph.GetDevice(identifiable);
            }
            return null;
        }
        
        /// <summary>
        ///   Gets the profinet io system connections.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Io system connections.</returns>
        private IEnumerable<SoftwareConnection> GetProfinetIoSystemConnections(Device device)
        {
            // The list is materialized once. Each connection can add up to two entries, one for
            // each end that does not map to the given device.
            var connections = IoControllerHelper.GetConnections(SolutionGraph, ProductService, device).ToList();
            var result = new List<System.Tuple<Connection, Device>>();
            
            foreach (var connection in connections)
            {
                var targetDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, connection.Target as NetworkInterface);
                var sourceDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, connection.Source as NetworkInterface);
                // Reference comparison against the given device. Example: for a link from the
                // device's interface to another controller's interface, only the target side
                // passes, giving one entry for that controller.
                if (targetDevice != device)
                {
                    result.Add(new System.Tuple<Connection,Device>(connection, targetDevice));
                }
                if (sourceDevice != device)
                {
                    result.Add(new System.Tuple<Connection,Device>(connection, sourceDevice));
                }
            }
            
            // Select runs over the already built list, so re-enumerating the result does not
            // repeat the helper lookups.
            return result.Select(connectionTuple => new SoftwareConnection(connectionTuple.Item1, connectionTuple.Item2, new List<Device>(), true));
        }

        /// <summary>
        ///   Gets a value indicating whether this instance is the available.
        /// </summary>
        /// <value><c>true</c>, if this module are available; otherwise <c>false</c>.</value>
        /// <param name="selectedBusinessItem">Currently selected device.</param>
        /// <returns>
        ///   <c>true</c> if this instance is visible the specified IToolPartViewModelMessage; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsModuleVisible(Identifiable selectedBusinessItem)
        {
            var device = selectedBusinessItem as Device;

            if (device == null)
            {
                return false;
            }

            // Any stops at the first yielded connection, so the later sources, including the
            // PROFINET lookup, are queried only when the earlier ones yield nothing.
            return GetConnections(device).Any();
        }

        protected override void RefreshConnections()
        {
            // The device comes from SoftwareForHardwareFactory, not from the item that was passed
            // to IsModuleVisible.
            Device = SoftwareForHardwareFactory.GetDevice();

            // With no device, both collections are replaced by empty ones, so nothing from an
            // earlier device remains bound.
            if (Device == null)
            {
                ExistingSoftwareViewModels = new System.Collections.ObjectModel.ObservableCollection<SoftwareConnectionViewModel>();
                SelectedSoftwares = new System.Collections.ObjectModel.ObservableCollection<SoftwareConnectionViewModel>();

                return;
            }

            // Lazy sequence: the graph is queried while the loop below enumerates it, once per
            // refresh.
            var existingSoftwareConnections = GetConnections(Device);
            
            ExistingSoftwareViewModels = new System.Collections.ObjectModel.ObservableCollection<SoftwareConnectionViewModel>();

            foreach (var existingConnection in existingSoftwareConnections)
            {
                // The true flag marks each entry as general, which makes removal available and
                // fills ConnectionType in SoftwareConnectionViewModel.
                ExistingSoftwareViewModels.Add(new SoftwareConnectionViewModel(existingConnection, true));
            }

            // The selection is reset on every refresh with a device.
            SelectedSoftwares = new System.Collections.ObjectModel.ObservableCollection<SoftwareConnectionViewModel>();
        }
    }
}
