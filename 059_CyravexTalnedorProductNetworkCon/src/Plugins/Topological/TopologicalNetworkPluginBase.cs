/*
 * Supplies the topological view with devices and cables from the solution graph, keeping only
 * those tied to interfaces of the logical/physical network types. Devices qualify only if such an
 * interface owns at least one port. Cables qualify only if one of their connectors resolves to
 * such an interface. Colours follow the network type behind cables, ports and interfaces, and
 * layout positions come from element properties. Selecting a port marks incompatible ports,
 * devices judged inactive against it, and all occupied ports as inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Topological
{
    /// <summary>
    /// Basis for <see cref="INetworkConfiguratorPlugin" /> implementations showing the toplogical connections.
    /// </summary>
    public abstract class TopologicalNetworkPluginBase : NetworkPluginBase
    {
        /// <summary>
        /// Device positions use this prefix, so the topological and logical views keep separate
        /// device layouts, while cables use NetworkingPosition.
        /// </summary>
        private const string DevicePositionPrefix = "PhysicalNetwork";

        // ReSharper disable once InconsistentNaming
        private const string NetworkingPositionPrefix = "NetworkingPosition";
        private readonly ISolutionGraph _graph;
        private readonly ISet<string> _networkTypes = new HashSet<string>(NetworkTypes.LogicalPhysicalTypes);

        protected TopologicalNetworkPluginBase(ISolutionGraph graph)
        {
            _graph = graph;
        }

        protected override string GetColorInternal(GraphElement element)
        {
            if (element is Device)
            {
                return null;
            }

            var cable = element as Cable;
            if (null != cable)
            {
                // A cable takes the colour of its first port's interface type. This assumes the
                // cable has at least one port, since First throws on an empty sequence.
                var networkType = _graph.GetPorts((ITransmissionMedium)cable).First().NetworkInterface.NetworkType;
                return GetNetworkTypeColor(networkType);
            }

            var port = element as Port;
            if (null != port)
            {
                var networkType = port.NetworkInterface.NetworkType;
                return GetNetworkTypeColor(networkType);
            }

            var networkInterface = element as NetworkInterface;
            if (null != networkInterface)
            {
                var networkType = networkInterface.NetworkType;
                return GetNetworkTypeColor(networkType);
            }

            return null;
        }

        /// <summary>
        /// Devices are listed before cables in the returned sequence.
        /// </summary>
        public override IEnumerable<GraphElement> GetComponents()
        {
            var devices = _graph.GetIdentifiables<Device>().Where(IsRelevantNetworkDevice);
            var cables = _graph.GetIdentifiables<Cable>().Where(IsRelevantNetworkCable);

            return devices.OfType<GraphElement>().Concat(cables);
        }

        protected override double GetLayoutProperty(GraphElement component, string postfix)
        {
            var device = component as Device;
            if (null != device)
            {
                return GetLayoutProperty(device, postfix);
            }

            var cable = component as Cable;
            if (null != cable) { return GetLayoutProperty(cable, postfix); }

            return 0;
        }

        private static double GetLayoutProperty(Device device, string postfix)
        {
            var positionValue = device.Properties.GetKeyValueAsDouble(DevicePositionPrefix + postfix);
            if (!(positionValue.HasValue)) {
                return 0;
            }

            return positionValue.GetValueOrDefault();
        }

        /// <summary>
        /// A missing position defaults to 0, so an unplaced cable sits at coordinate 0.
        /// </summary>
        private static double GetLayoutProperty(Cable cable, string postfix)
        {
            var positionValue = cable.Properties.GetKeyValueAsDouble(NetworkingPositionPrefix + postfix);
            if (!(positionValue.HasValue))
            {
                return 0;
            }

            return positionValue.GetValueOrDefault();
        }

        /// <summary>
        /// Item2 of each connector tuple is resolved to its network interface. Connectors without
        /// one are dropped before the type check.
        /// </summary>
        private bool IsRelevantNetworkCable(Cable cable)
        {
            return _graph.GetConnectors(cable)
                         .Select(p => NetworkHelper.GetNetworkInterface(_graph, p.Item2))
                         .Where(a => null != a)
                         .Where(n => _networkTypes.Contains(n.NetworkType))
                         .Any();
        }

        /// <summary>
        /// Unlike the logical view, an interface of a relevant type must also have a port here, so
        /// devices without ports stay hidden.
        /// </summary>
        private bool IsRelevantNetworkDevice(Device device)
        {
            return _graph.GetNetworkInterfaces(device)
                         .Where(n => _networkTypes.Contains(n.NetworkType))
                         .Any(n => _graph.GetPorts(n).Any());
        }

        /// <summary>
        /// Removes the ids from the Topologic placement location through the base helper and
        /// returns its result.
        /// </summary>
        public bool RemoveComponents(params string[] businessIds)
        {
            return RemoveComponents(_graph, GlobalConstants.PlacementLocations.Topologic, businessIds);
        }

        public override Selection Select(Selection current, string toSelect)
        {
            // Ports are found by scanning all port associations for a matching id. When none
            // matches, the base selection handles the id.
            var port =
                _graph.GetIdentifiableAssociations<Port>().FirstOrDefault(p => p.Id == toSelect);

            if (null == port)
            {
                return base.Select(current, toSelect);
            }

            // Materialised with ToList because it is enumerated twice, once for occupied ports and
            // once for inactive ports.
            var allPorts = _graph.GetIdentifiableAssociations<Port>().Where(p => _networkTypes.Contains(p.NetworkInterface.NetworkType)).ToList();

            // Occupied ports are added to the inactive ids whether or not they are compatible with
            // the picked port.
            var occupiedPorts = allPorts.Where(p => NetworkHelper.IsPortOccupied(_graph, p));

            var inactivePorts = new HashSet<Port>(allPorts.Where(p => NetworkCompatibilityHelper.IsInactive(p, port)));

            // Each relevant device is checked against the picked port and a list copy of the
            // inactive port set.
            var inactiveDevices = _graph.GetIdentifiables<Device>()
                                        .Where(IsRelevantNetworkDevice)
                                        .Where(d => NetworkCompatibilityHelper.IsInactive(_graph, d, port, inactivePorts.ToList(), _networkTypes));

            // The ids are concatenated without deduplication, so a port that is both incompatible
            // and occupied appears twice.
            var inactiveElements = inactivePorts.OfType<GraphElement>().Concat(inactiveDevices).Concat(occupiedPorts).Select(graphElement => graphElement.Id);
            return new Selection(toSelect.Yield(), inactiveElements);
        }
    }
}
