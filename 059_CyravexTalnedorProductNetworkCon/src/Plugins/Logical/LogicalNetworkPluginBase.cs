/*
 * Supplies the logical network view with its content from the solution graph: networks and devices
 * tied to network types in the logical/physical type set. GetComponents and Select both filter by
 * that one set. Interfaces and networks are coloured by their network type. Layout positions are
 * read from element properties under prefixes that differ for networks and devices. Selecting a
 * network interface marks each incompatible interface, device and network as inactive, and any
 * other id is left to the base selection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Network = Cyravex.Business.SelectionTool.Model.Network.Network;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical
{
    /// <summary>
    /// Basis for <see cref="INetworkConfiguratorPlugin" /> implementations showing the logical connections.
    /// </summary>
    public abstract class LogicalNetworkPluginBase : NetworkPluginBase
    {
        /// <summary>
        /// Device positions are stored under this prefix plus the postfix passed to
        /// GetLayoutProperty, apart from the prefix networks use.
        /// </summary>
        private const string DevicePositionPrefix = "LogicalNetwork";

        // ReSharper disable once InconsistentNaming
        private const string NetworkPositionPrefix = "NetworkingPosition";
        private readonly ISolutionGraph _graph;
        /// <summary>
        /// Lookup set built once from NetworkTypes.LogicalPhysicalTypes; it decides which networks,
        /// devices and interfaces this view considers.
        /// </summary>
        private readonly ISet<string> _networkTypes = new HashSet<string>(NetworkTypes.LogicalPhysicalTypes);

        protected LogicalNetworkPluginBase(ISolutionGraph graph) { _graph = graph; }

        /// <summary>
        /// Devices carry no colour, interfaces and networks are coloured by their network type, and
        /// any other element gets null.
        /// </summary>
        protected override string GetColorInternal(GraphElement element)
        {
            if (element is Device) { return null; }

            var networkInterface = element as NetworkInterface;
            if (null != networkInterface) { return GetNetworkTypeColor(networkInterface.NetworkType); }

            var network = element as Network;
            if (null != network) { return GetNetworkTypeColor(network.NetworkType); }

            return null;
        }

        /// <summary>
        /// Devices come first in the result, then networks. A device is listed if at least one of
        /// its interfaces has a type in the set.
        /// </summary>
        public override IEnumerable<GraphElement> GetComponents()
        {
            var networks = _graph.GetIdentifiables<Network>().Where(IsRelevantNetwork);
            var devices = _graph.GetIdentifiables<Device>().Where(IsRelevantNetworkDevice);

            return devices.OfType<GraphElement>().Concat(networks);
        }

        protected override double GetLayoutProperty(GraphElement component, string postfix)
        {
            var network = component as Network;
            if (null != network) { return GetLayoutProperty(network, postfix); }

            var device = component as Device;
            if (null != device)
            {
                return GetLayoutProperty(device, postfix);
            }

            return 0;
        }

        /// <summary>
        /// Reads the key NetworkingPosition plus postfix, and returns 0 when the lookup yields no
        /// value. Unplaced networks therefore sit at coordinate 0.
        /// </summary>
        private static double GetLayoutProperty(Network network, string postfix)
        {
            var positionValue = network.Properties.GetKeyValueAsDouble(NetworkPositionPrefix + postfix);
            if (!(positionValue.HasValue)) {
                return 0;
            }

            return positionValue.GetValueOrDefault();
        }

        private static double GetLayoutProperty(Device device, string postfix)
        {
            var positionValue = device.Properties.GetKeyValueAsDouble(DevicePositionPrefix + postfix);
            if (!(positionValue.HasValue)) {
                return 0;
            }

            return positionValue.GetValueOrDefault();
        }

        private bool IsRelevantNetwork(Network network)
        {
            return _networkTypes.Contains(network.NetworkType);
        }

        private bool IsRelevantNetworkDevice(Device device)
        {
            return _graph.GetNetworkInterfaces(device)
                         .Any(n => _networkTypes.Contains(n.NetworkType));
        }

        /// <summary>
        /// Removes the given business ids from the graph's Logic placement location and returns the
        /// base helper's result.
        /// </summary>
        public bool RemoveComponents(params string[] businessIds)
        {
            return RemoveComponents(_graph, GlobalConstants.PlacementLocations.Logic, businessIds);
        }

        /// <summary>
        /// Only an id that resolves to a NetworkInterface gets special handling here; when the
        /// lookup returns null, the base selection handles the id.
        /// </summary>
        public override Selection Select(Selection current, string toSelect)
        {
            var networkInterface = _graph.GetIdentifiable<NetworkInterface>(toSelect);

            if (null == networkInterface)
            {
                return base.Select(current, toSelect);
            }

            var allNetworkInterfaces = _graph.GetIdentifiables<NetworkInterface>().Where(ni => _networkTypes.Contains(ni.NetworkType));

            // Collected into a HashSet because every device check below receives it, and
            // re-enumerating the filtered query would repeat the compatibility test.
            var inactiveNetworkInterfaces =
                new HashSet<NetworkInterface>(allNetworkInterfaces.Where(ni => NetworkCompatibilityHelper.IsInactive(ni, networkInterface)));

            var inactiveDevices = _graph.GetIdentifiables<Device>()
                                        .Where(IsRelevantNetworkDevice)
                                        .Where(d => NetworkCompatibilityHelper.IsInactive(_graph, d, networkInterface, inactiveNetworkInterfaces, _networkTypes));

            // A relevant network is inactive when its type is not compatible with the picked
            // interface's type.
            var inactiveNetworks = _graph.GetIdentifiables<Network>()
                                         .Where(IsRelevantNetwork)
                                         .Where(n => !NetworkCompatibilityHelper.IsCompatible(n.NetworkType, networkInterface.NetworkType));
            var inactiveElements = inactiveNetworkInterfaces.OfType<GraphElement>()
                                                            .Concat(inactiveDevices)
                                                            .Concat(inactiveNetworks)
                                                            .Select(g => g.Id);

            // The picked id forms the selection, and the ids of inactive interfaces, devices and
            // networks are passed as the inactive part.
            return new Selection(toSelect.Yield(), inactiveElements);
        }
    }
}
