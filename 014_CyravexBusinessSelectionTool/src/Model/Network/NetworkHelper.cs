/*
 * Builds, queries and tears down the network part of a solution graph. Network interfaces sit
 * below articles and devices, and ports are edges leaving an interface. A port's target is a
 * connector or plug, physical connections run from a connector or interface to a transmission
 * medium, and logical connections run from an interface to a network. Add and Connect methods
 * check that the ends exist and that the edge is new before inserting, the Get methods walk the
 * graph breadth-first, and the Disconnect and Reset methods remove edges and nodes or clear layout
 * keys. A port whose Target equals its Source is treated throughout as unconnected.
 */
#region Directives

using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Net;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

#endregion

namespace Cyravex.Business.SelectionTool.Model.Network
{
    public static class NetworkHelper
    {
        #region Enums

        /// <summary>
        /// Chooses whether interface lookups search the whole graph below an article (All), only
        /// its direct interfaces (Direct), the interfaces below it not yet in a network
        /// (Unconnected), or those already in one (OnlyConnected). Untyped searches as All does,
        /// Strict as Direct does.
        /// </summary>
        public enum ConnectionMode
        {
            /// <summary>
            /// GetNetworkInterfaces maps each value to one of four searches and throws for any
            /// value outside zero to five.
            /// </summary>
            All = 0,
            Direct = 1,
            Unconnected = 2,
            OnlyConnected = 3,
            Untyped = 4,
            Strict = 5
        }

        #endregion

        #region Methods

        /// <summary>
        /// The port must already be an edge of the graph. The new connector comes from the factory
        /// by type name, and the port is pointed at it before it is added as a node. The created
        /// connector is returned, not looked up.
        /// </summary>
        public static IConnector AddConnector(ISolutionGraph graph, Port port, string connectorType)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");
            if (string.IsNullOrEmpty(connectorType)) throw new ArgumentNullException("connectorType");
            // The port is an edge, so its existence is checked among associations, not among
            // identifiables.
            if (false == graph.ExistsIdentifiableAssociation(port)) throw new SolutionGraphException("port does not exist");

            var connector = SolutionFactory.CreateConnector(connectorType);
            port.Target = connector;
            graph.AddNode(connector);

            return connector;
        }

        /// <summary>
        /// Only inserts the given edge. The connector must already be a node and the connection
        /// must not yet be an edge, so adding the same connection twice throws instead of
        /// duplicating it.
        /// </summary>
        public static void AddPhysicalConnection(this ISolutionGraph graph, IConnector connector, PhysicalConnection physicalConnection)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (connector == null) throw new ArgumentNullException("connector");
            if (null == physicalConnection) throw new ArgumentNullException("physicalConnection");
            if (false == graph.ExistsIdentifiable(connector)) throw new SolutionGraphException("connector does not exist");
            if (true == graph.ExistsIdentifiableAssociation(physicalConnection)) throw new SolutionGraphException("physicalConnection does exist");

            graph.AddEdge(physicalConnection);
        }

        /// <summary>
        /// The plug passed in serves only as a template. A fresh plug is built from its Mlfb and
        /// becomes the port's target, and that new instance, not the argument, is returned and
        /// lives in the graph.
        /// </summary>
        public static Plug AddPlug(ISolutionGraph graph, Port port, Plug plug)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");
            if (null == plug) throw new ArgumentNullException("plug");
            if (false == graph.ExistsIdentifiableAssociation(port)) throw new SolutionGraphException("port does not exist");
            // Rejects a template that is already a node, so the copy never shares the graph with
            // its source.
            if (true == graph.ExistsIdentifiable(plug)) throw new SolutionGraphException("plug does exist");

            var plg = SolutionFactory.CreatePlug(plug.Mlfb);
            port.Target = plg;
            graph.AddNode(plg);

            return plg;
        }

        /// <summary>
        /// Attaches each port as an outgoing edge of the interface. A port with no source is given
        /// this interface, and a port with no target is made a self-loop onto the interface, which
        /// is the unconnected state.
        /// </summary>
        public static void AddPorts(this ISolutionGraph graph, NetworkInterface networkInterface, IEnumerable<Port> ports)
        {
            if (null == graph) throw new ArgumentNullException("graph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");
            if (null == ports) throw new ArgumentNullException("ports");
            if (false == graph.ExistsIdentifiable(networkInterface)) throw new SolutionGraphException("network interface does not exist");

            foreach (var port in ports)
            {
                if (null == port.Source)
                {
                    port.Source = networkInterface;
                }

                // A port that belongs to another interface stops the loop with an exception. Ports
                // handled before it stay added.
                if (port.Source != networkInterface)
                {
                    throw new ArgumentOutOfRangeException("networkInterface");
                }

                if (null == port.Target)
                {
                    port.Target = networkInterface;
                }

                // Ports are matched by Name. If ports "P1" and "P2" are passed while "P1" already
                // exists, only "P2" becomes a new edge.
                var targetExisting = GetPorts(graph, networkInterface).FirstOrDefault(p => p.Name == port.Name);
                if (null != targetExisting)
                {
                    continue;
                }

                graph.AddEdge(port);
            }
        }

        /// <summary>
        /// Adds the medium as a node only if it is not in the graph yet. Cables are rebuilt from
        /// Mlfb and Length, and wireless LAN is recreated empty, so for those two types the node in
        /// the graph is a new object and the caller's instance stays outside. Other medium types
        /// are added as passed.
        /// </summary>
        public static void AddTransmissionMedium(ISolutionGraph graph, Plug plug, ITransmissionMedium transmissionMedium)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == plug) throw new ArgumentNullException("plug");
            if (transmissionMedium == null) throw new ArgumentNullException("transmissionMedium");
            if (false == graph.ExistsIdentifiable(plug)) throw new SolutionGraphException("plug does exist");
            if (false == graph.ExistsIdentifiable(transmissionMedium))
            {
                if (transmissionMedium is Cable)
                {
                    var cable = transmissionMedium as Cable;
                    transmissionMedium = SolutionFactory.CreateCable(cable.Mlfb, cable.Length);
                }
                else if (transmissionMedium is WirelessLan)
                {
                    transmissionMedium = SolutionFactory.CreateWirelessLan();
                }

                graph.AddNode(transmissionMedium);
            }
        }

        /// <summary>
        /// Creates a physical connection from a connector to a medium. Both must be nodes. Because
        /// the edge comes from the factory, the duplicate check relies on how
        /// ExistsIdentifiableAssociation compares it with edges already present.
        /// </summary>
        public static void Connect(this ISolutionGraph graph, IConnector source, ITransmissionMedium target)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (false == graph.ExistsIdentifiable(source)) throw new SolutionGraphException("connector does not exist");
            if (false == graph.ExistsIdentifiable(target)) throw new SolutionGraphException("transmission medium does not exist");

            // The medium is passed as Identifiable. A medium that is not Identifiable reaches the
            // factory as null.
            var physicalConnection = SolutionFactory.CreatePhysicalConnection(source, target as Identifiable);

            if (true == graph.ExistsIdentifiableAssociation(physicalConnection)) throw new SolutionGraphException("physical connection exists");

            graph.AddEdge(physicalConnection);
        }

        /// <summary>
        /// Same as the connector overload, but the physical connection starts at the interface
        /// itself, with no port or connector in between.
        /// </summary>
        public static void Connect(this ISolutionGraph graph, INetworkInterface source, ITransmissionMedium target)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (false == graph.ExistsIdentifiable(source)) throw new SolutionGraphException("connector does not exist");
            if (false == graph.ExistsIdentifiable(target)) throw new SolutionGraphException("transmission medium does not exist");

            var physicalConnection = SolutionFactory.CreatePhysicalConnection(source, target as Identifiable);

            if (true == graph.ExistsIdentifiableAssociation(physicalConnection)) throw new SolutionGraphException("physical connection exists");

            graph.AddEdge(physicalConnection);
        }

        /// <summary>
        /// Adds no edge. It only retargets the existing port edge to the connector, so the port's
        /// previous target stays in the graph.
        /// </summary>
        public static void Connect(this ISolutionGraph graph, Port port, IConnector connector)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");
            if (connector == null) throw new ArgumentNullException("connector");
            if (false == graph.ExistsIdentifiableAssociation(port)) throw new SolutionGraphException("port does not exist");
            if (false == graph.ExistsIdentifiable(connector)) throw new SolutionGraphException("connector does not exist");

            port.Target = connector;
        }

        /// <summary>
        /// Links an interface to a network with a logical connection and throws if that link
        /// already exists. Other code reads only the first outgoing logical connection of an
        /// interface, so it sees at most one network per interface.
        /// </summary>
        public static void Connect(this ISolutionGraph graph, NetworkInterface networkInterface, Network network)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");
            if (null == network) throw new ArgumentNullException("network");
            if (false == graph.ExistsIdentifiable(networkInterface)) throw new SolutionGraphException("network interface does not exist");
            if (false == graph.ExistsIdentifiable(network)) throw new SolutionGraphException("network does not exist");

            var logicalConnection = SolutionFactory.CreateLogicalConnection(networkInterface, network);

            if (true == graph.ExistsIdentifiableAssociation(logicalConnection)) throw new SolutionGraphException("logical connection exists");

            graph.AddEdge(logicalConnection);
        }

        /// <summary>
        /// Creates a network, names it and adds it to the graph's solution. The type "Profinet" is
        /// stored as "Ethernet", so later lookups by type must use "Ethernet".
        /// </summary>
        public static Network CreateNetworkInLocalGraph(ISolutionGraph graph, string networkType, CultureInfo currentCulture)
        {
            if (networkType == "Profinet")
            {
                networkType = "Ethernet";
            }
            var network = SolutionFactory.CreateNetwork(networkType);
            // The product service is resolved from the global service locator, so this method
            // needs the locator configured before it runs.
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            network.Name = SolutionProductHelper.CreateNetworkName(graph, productService, networkType, currentCulture);
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), network);
            return network;
        }

        /// <summary>
        /// Does more than remove the network link. It delegates to
        /// ResetLogicalNetworkingProperties, which also clears Address, SubnetMask and RunningMode.
        /// A missing logical connection is tolerated silently.
        /// </summary>
        public static void Disconnect(this ISolutionGraph graph, NetworkInterface networkInterface)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");


            ResetLogicalNetworkingProperties(graph, networkInterface);
        }

        /// <summary>
        /// Removes the first logical connection from this interface to this network. When none
        /// exists, nothing changes, but both ends must still be nodes or it throws.
        /// </summary>
        public static void Disconnect(ISolutionGraph graph, NetworkInterface networkInterface, Network network)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");
            if (null == network) throw new ArgumentNullException("network");
            if (false == graph.ExistsIdentifiable(networkInterface)) throw new SolutionGraphException("network interface does not exist");
            if (false == graph.ExistsIdentifiable(network)) throw new SolutionGraphException("network does not exist");

            var link = graph.GetIdentifiableAssociations<LogicalConnection>().FirstOrDefault(ia => ia.Source == networkInterface && ia.Target == network);

            if (null != link)
            {
                graph.Remove(link);
            }
        }

        /// <summary>
        /// Removes only a physical connection whose source is the interface itself. Connections
        /// that reach the medium through a port's connector do not match and stay in place.
        /// </summary>
        public static void Disconnect(ISolutionGraph graph, NetworkInterface networkInterface, ITransmissionMedium medium)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");
            if (medium == null) throw new ArgumentNullException("medium");
            if (false == graph.ExistsIdentifiable(networkInterface)) throw new SolutionGraphException("network interface does not exist");
            // The medium is held as INode so that both the existence check and the reference
            // comparison below use the node view.
            INode mediumNode = medium;
            if (false == graph.ExistsIdentifiable(mediumNode)) throw new SolutionGraphException("transmission medium does not exist");

            var link = graph.GetIdentifiableAssociations<PhysicalConnection>().FirstOrDefault(ia => (ia.Source as NetworkInterface) == networkInterface && ia.Target == mediumNode);

            if (null != link)
            {
                graph.Remove(link);
            }
        }

        /// <summary>
        /// Unlinks the interface from its network before removing it. The order matters: the empty
        /// check must run after Disconnect, or the interface being removed would still count as a
        /// member and keep the network alive.
        /// </summary>
        public static void DisconnectAndRemoveNetworkInterface(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            var network = GetNetwork(solutionGraph, networkInterface);
            if (null != network)
            {
                Disconnect(solutionGraph, networkInterface, network);
                // A network with no interfaces left is deleted along with the link.
                if (!GetNetworkInterfaces(solutionGraph, network).Any())
                {
                    solutionGraph.Remove(network);
                }
            }
            solutionGraph.Remove(networkInterface);
        }

        /// <summary>
        /// Removes each medium reachable from the port's connector after cutting the direct link
        /// from the interface to it, and then removes the port edge. A port without a connector
        /// only loses its edge.
        /// </summary>
        public static void DisconnectAndRemovePort(ISolutionGraph solutionGraph, Port port, NetworkInterface networkInterface)
        {
            if (port.Connector != null)
            {
                var transmissionMediums = GetTransmissionMediums(solutionGraph, port.Connector);
                foreach (var medium in transmissionMediums)
                {
                    Disconnect(solutionGraph, networkInterface, medium);
                    solutionGraph.Remove(medium);
                }
            }
            solutionGraph.Remove(port);
        }

        /// <summary>
        /// Proposes a free address for the network. It gathers every non-empty address of the
        /// connected interfaces, takes the mask of the first interface that has one (Class C when
        /// none does), derives the upper bound from the largest address and that mask, and lets
        /// IpAddressHelper search for a free address below that bound.
        /// </summary>
        public static IPAddress FindNextFreeIpInNetwork(ISolutionGraph graph, Network network)
        {
            var networkInterfaces = GetConnectedNetworkInterfaces(graph, network).Where(np => !string.IsNullOrEmpty(np.Address)).ToList();
            var addresses = networkInterfaces.Select(nwif => nwif.Address).Where(address => !string.IsNullOrEmpty(address)).Concat(new[] { "192.168.0.1" }).ToList();
            // Max compares the address strings, not numeric IP values.
            var maxAddress = IPAddress.Parse(addresses.Max(address => address));
            var existingAddresses = addresses.Select(IPAddress.Parse);
            var nwIf = networkInterfaces.FirstOrDefault(ifnw => !string.IsNullOrEmpty(ifnw.SubnetMask));
            var subnetMask = nwIf == null ? IpAddressHelper.SubnetMasks.ClassC : IPAddress.Parse(nwIf.SubnetMask);

            var maxIPAddress = IpAddressHelper.GetMaxAddress(maxAddress, subnetMask);

            return IpAddressHelper.FindNextFreeIp(existingAddresses, null, maxIPAddress);
        }

        /// <summary>
        /// Collects interfaces from both rack-plugged and unplugged modules of the device. Each
        /// module is searched breadth-first, and only interfaces whose NetworkType matches the
        /// given string exactly are kept.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetAllNetworkInterfaces(ISolutionGraph solutionGraph, Device device, string networkType)
        {
            return DeviceHelper
                .GetModulesPluggedInRacks(solutionGraph, device)
                .Concat(DeviceHelper.GetModulesNotPlugged(solutionGraph, device))
                .SelectMany(module => GetNetworkInterfaces(solutionGraph, module))
                .Where(ni => ni.NetworkType == networkType);
        }

        public static Article GetArticleForNetworkInterface(this ISolutionGraph graph, NetworkInterface networkInterface)
        {
            // Returns the interface's parent article as resolved by GetParent, and null when there
            // is none.
            return graph.GetParent<Article>(networkInterface);
        }

        /// <summary>
        /// Follows logical connections into the network back to their interfaces, then takes every
        /// article with an edge into each interface.
        /// </summary>
        public static IEnumerable<Article> GetConnectedArticles(ISolutionGraph graph, Network network)
        {
            return GetConnectedNetworkInterfaces(graph, network)
                .SelectMany(networkInterface => graph.GetNodesFromIncomingEdges<Article>(networkInterface));
        }

        /// <summary>
        /// Finds the master's first "AsInterface" network and returns the distinct parent articles
        /// of its slave-mode interfaces. A master with no such network yields an empty list.
        /// </summary>
        public static IEnumerable<Article> GetConnectedAsiSlavesArticle(ISolutionGraph graph, Article asiMaster)
        {
            if (null == graph) throw new ArgumentNullException("graph");
            if (null == asiMaster) throw new ArgumentNullException("asiMaster");

            var asiNetwork = GetNetworks(graph, asiMaster)
                .FirstOrDefault(network => network.NetworkType == "AsInterface");
            if (null == asiNetwork)
            {
                return new List<Article>();
            }

            return GetSlaveNetworkInterfaces(graph, asiNetwork)
                .Select(nInterface =>
                    GetArticleForNetworkInterface(graph, nInterface))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Walks backwards breadth-first from the network along incoming edges, so any device from
        /// which the network can be reached is returned, not only direct neighbours.
        /// </summary>
        public static IEnumerable<Device> GetConnectedDevices(this ISolutionGraph graph, Network network)
        {
            return Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingNodes(graph, network)
                .OfType<Device>();
        }

        /// <summary>
        /// Maps each interface that reaches the medium backwards to its parent device. One entry is
        /// produced per interface, so a device with two such interfaces appears twice.
        /// </summary>
        public static IEnumerable<Device> GetConnectedDevices(this ISolutionGraph solutionGraph, ITransmissionMedium transmissionMedium)
        {
            return GetNetworkInterfaces(solutionGraph, transmissionMedium)
                .Select(networkInterface => GetDeviceForNetworkInterface(solutionGraph, networkInterface));
        }

        /// <summary>
        /// Requires the master to have an "IoLink" network and returns an empty list otherwise. The
        /// result itself comes from IoLinkDevice connections, not from the network's members.
        /// </summary>
        public static IEnumerable<Article> GetConnectedIoLinkArticle(ISolutionGraph graph, Article ioLinkMaster)
        {
            if (null == graph) throw new ArgumentNullException("graph");
            if (null == ioLinkMaster) throw new ArgumentNullException("ioLinkMaster");

            var asiNetwork = GetNetworks(graph, ioLinkMaster)
                .FirstOrDefault(network => network.NetworkType == "IoLink");
            if (null == asiNetwork)
            {
                return new List<Article>();
            }

            // This query is lazy and is enumerated twice below, once for rack modules and once for
            // other modules.
            var slaveDevices =
                ConnectionHelper.GetConnections(graph, ioLinkMaster, false, connection => connection.ConnectionType == "IoLinkDevice").Select(item => item.Target as Device);

            var modules = slaveDevices.SelectMany(device => DeviceHelper.GetArticlesPluggedInRacks(graph, device)).ToList();

            // Devices not of type "IoLink" add only modules that carry an IoLink interface. Union
            // then drops any article found both ways.
            var otherModules = slaveDevices.Where(device => device.DeviceTypeId != "IoLink").SelectMany(graph.GetModules)
                .Where(module => GetNetworkInterfaces(graph, module).Any(nI => nI.NetworkType == "IoLink"));

            return modules.Union(otherModules);
        }

        /// <summary>
        /// Gathers every interface of the device's articles, whether or not it is linked to a
        /// network, because the default All mode does not filter by connection.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<NetworkInterface> GetConnectedNetworkInterfaces(this ISolutionGraph graph, Device device)
        {
            var networkInterfaces = new List<NetworkInterface>();
            foreach (var article in DeviceHelper.GetArticles<Article>(graph, device, false))
            {
                networkInterfaces.AddRange(GetNetworkInterfaces(graph, article));
            }
            return networkInterfaces;
        }
        
        /// <summary>
        /// Only logical connections count here. An interface linked to the network physically but
        /// not logically is not returned.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetConnectedNetworkInterfaces(this ISolutionGraph graph, Network network)
        {
            return graph.GetIncomingEdges(network)
                .OfType<LogicalConnection>()
                .Select(connection => connection.NetworkInterface);
        }

        /// <summary>
        /// Returns every connector reachable along outgoing edges from the interface, not just the
        /// direct targets of its own ports.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IConnector> GetConnectors(this ISolutionGraph graph, NetworkInterface networkInterface)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (null == networkInterface)
            {
                throw new ArgumentNullException("networkInterface");
            }

            return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingNodes(graph, networkInterface).OfType<IConnector>();
        }

        /// <summary>
        /// Pairs each connector feeding the medium with the connecting edge. Connections whose
        /// source is a network interface are skipped.
        /// </summary>
        public static IEnumerable<Tuple<IConnector, PhysicalConnection>> GetConnectors(this ISolutionGraph graph, ITransmissionMedium transmissionMedium)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (transmissionMedium == null) throw new ArgumentNullException("transmissionMedium");

            return graph.GetIncomingEdges(transmissionMedium).OfType<PhysicalConnection>()
                .Where(edge => edge.Source is IConnector).Select(edge => new Tuple<IConnector, PhysicalConnection>(edge.Source as IConnector, edge));
        }

        /// <summary>
        /// Returns the interface's parent device as resolved by GetParent, and null when there is
        /// none.
        /// </summary>
        public static Device GetDeviceForNetworkInterface(this ISolutionGraph graph, NetworkInterface networkInterface)
        {
            return graph.GetParent<Device>(networkInterface);
        }

        public static Device GetDeviceForPort(ISolutionGraph graph, Port port)
        {
            // Uses the port's own NetworkInterface property without the parent fallback that
            // GetNetworkInterface(graph, port) has.
            return GetDeviceForNetworkInterface(graph, port.NetworkInterface);
        }

        /// <summary>
        /// Finds the port of the connector's parent interface that leads to the connector. It walks
        /// incoming edges breadth-first from the connector and keeps the first port that is also a
        /// direct port of that interface. It throws if the connector has no parent interface or
        /// that interface has no ports, and it returns null if no direct port is found on the walk.
        /// </summary>
        public static Port GetFirstLevelPort(ISolutionGraph graph, IConnector connector)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (connector == null) throw new ArgumentNullException("connector");
            if (!(connector is Identifiable)) throw new Exception("connector is not from type Identifiable");

            var identifiable = (Identifiable)connector;
            var networkInterface = graph.GetParent<NetworkInterface>(identifiable);
            if (null == networkInterface)
            {
                throw new Exception("no network interface for existing connector");
            }
            var ports = GetPorts(graph, networkInterface).ToList();
            if (ports == null || !ports.Any())
            {
                throw new Exception("Network interface has no ports");
            }
            return Search<IGraph, INode, IEdge>.BreathFirst.IncomingEdges(graph, identifiable).OfType<Port>().FirstOrDefault(ports.Contains);
        }

        /// <summary>
        /// Returns the lowest Sort value not used by any port of the interface. For sorts {0, 1, 3}
        /// the loop stops at 2. With no ports it returns 0.
        /// </summary>
        public static int GetFirstMissingPortSort(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            var ports = GetPorts(solutionGraph, networkInterface).ToList();
            var sort = 0;
            while (ports.Any(p => p.Sort == sort))
            {
                sort++;
            }
            return sort;
        }

        public static NetworkInterface GetFirstNetworkInterface(ISolutionGraph solutionGraph, Device device, string networkType)
        {
            // The type filter repeats the one inside GetAllNetworkInterfaces. The result is null
            // when the device has no interface of that type.
            return GetAllNetworkInterfaces(solutionGraph, device, networkType).FirstOrDefault(ni => ni.NetworkType == networkType);
        }

        /// <summary>
        /// Only the first outgoing logical connection is used, and null means the interface is
        /// unlinked. GetNetwork and IsConnected both depend on this.
        /// </summary>
        public static LogicalConnection GetLogicalConnection(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return solutionGraph.GetOutgoingEdges(networkInterface)
                .OfType<LogicalConnection>().FirstOrDefault();
        }

        public static IEnumerable<LogicalConnection> GetLogicalConnections(ISolutionGraph graph, Network network)
        {
            return graph.GetIncomingEdges(network).OfType<LogicalConnection>();
        }

        /// <summary>
        /// Uses the breadth-first interface search under the device and leaves out interfaces that
        /// have no logical connection.
        /// </summary>
        public static IEnumerable<LogicalConnection> GetLogicalConnections(ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == device) throw new ArgumentNullException("device");

            return GetNetworkInterfaces(graph, device)
                .Select(networkInterface => GetLogicalConnection(graph, networkInterface))
                .Where(logConnection => null != logConnection);
        }

        /// <summary>
        /// On "Ethernet" the master is worked out from IO controllers. If the selected device is
        /// the current controller of any device on the network, it is the master. Otherwise its own
        /// controller is the master, if it has one. On every other network type, the masters are
        /// the parent devices of the master-mode interfaces.
        /// </summary>
        public static IEnumerable<Device> GetMasterDevices(ISolutionGraph graph, IProductService productService, Network network, Device selectedDevice)
        {
            if (network.NetworkType == "Ethernet")
            {
                // Only the Ethernet branch needs a selected device, so other network types accept
                // null.
                if (null == selectedDevice) throw new ArgumentNullException("selectedDevice");
                if (GetConnectedDevices(graph, network).Any(d => IoControllerHelper.GetCurrentIoController(graph, productService, d) == selectedDevice))
                {
                    return Enumerable.Repeat(selectedDevice, 1);
                }

                var ioController = IoControllerHelper.GetCurrentIoController(graph, productService, selectedDevice);
                if (null != ioController)
                {
                    return Enumerable.Repeat(ioController, 1);
                }
                return Enumerable.Empty<Device>();

            }

            var networkInterfaces = GetMasterNetworkInterfaces(graph, network).ToList();
            if (!networkInterfaces.Any())
            {
                return Enumerable.Empty<Device>();
            }

            return networkInterfaces.Select(ni => GetDeviceForNetworkInterface(graph, ni)).ToList();
        }

        /// <summary>
        /// RunningModes maps the network type to its master mode string, and only logically
        /// connected interfaces with exactly that RunningMode are returned.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetMasterNetworkInterfaces(ISolutionGraph graph, Network network)
        {
            string runningMode = RunningModes.GetMaster(network.NetworkType);
            return GetConnectedNetworkInterfaces(graph, network).Where(port => port.RunningMode == runningMode);
        }

        /// <summary>
        /// Finds the other connectors that share a medium with this one. The connector's physical
        /// connections that carry a medium are followed to each medium's feeding connectors, and
        /// the connector itself is dropped. A neighbour on two shared media appears twice.
        /// </summary>
        public static List<Tuple<IConnector, PhysicalConnection>> GetNeighborConnectors(ISolutionGraph graph, IConnector connector)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (connector == null) throw new ArgumentNullException("connector");

            var physicalConnections = GetPhysicalConnections(graph, connector).Where(conn => conn.TransmissionMedium != null).ToList();
            if (!physicalConnections.Any())
            {
                return new List<Tuple<IConnector, PhysicalConnection>>();
            }

            return physicalConnections
                .SelectMany(physicalConnection => GetConnectors(graph, physicalConnection.TransmissionMedium)).ToList()
                .Where(tuple => tuple.Item1 != connector).ToList();
        }

        /// <summary>
        /// Returns null when the interface has no logical connection. Null arguments throw before
        /// the lookup.
        /// </summary>
        public static Network GetNetwork(this ISolutionGraph graph, NetworkInterface networkInterface)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");

            return GetLogicalConnection(graph, networkInterface)
                ?.Network;
        }

        public static NetworkInterface GetNetworkInterface(ISolutionGraph graph, PhysicalConnection physicalConnection)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == physicalConnection) throw new ArgumentNullException("physicalConnection");

            // The parent is taken from the connection's source, which may be a connector below the
            // interface or the interface itself.
            return graph.GetParent<NetworkInterface>(physicalConnection.Source);
        }

        /// <summary>
        /// Prefers the port's own NetworkInterface property and falls back to the parent of the
        /// port's Source.
        /// </summary>
        public static NetworkInterface GetNetworkInterface(ISolutionGraph graph, Port port)
        {
            if (null != port.NetworkInterface)
            {
                return port.NetworkInterface;
            }
            return graph.GetParent<NetworkInterface>(port.Source);
        }

        /// <summary>
        /// All and Untyped return a materialized list sorted by PositionInArticle, where a missing
        /// position counts as 0 and ties keep search order. Unconnected and OnlyConnected filter
        /// that same list by IsConnected. Direct and Strict use ArticleHelper.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph graph, Article article, ConnectionMode mode = ConnectionMode.All)
        {
            switch (mode)
            {
                case ConnectionMode.All:
                case ConnectionMode.Untyped:
                    // Reset code casts this result to List, so this branch must keep returning a
                    // List or those callers return early.
                    return Search<IGraph, INode, IEdge>.BreathFirst
                        .OutgoingNodes(graph, article).OfType<NetworkInterface>()
                        .OrderBy(item => item.PositionInArticle ?? 0).ToList();
                case ConnectionMode.Direct:
                case ConnectionMode.Strict:
                    return ArticleHelper.GetDirectNetworkInterfaces(graph, article);
                case ConnectionMode.Unconnected:
                    return GetNetworkInterfaces(graph, article).Where(networkInterface => !IsConnected(graph, networkInterface)).ToList();
                case ConnectionMode.OnlyConnected:
                    return GetNetworkInterfaces(graph, article).Where(networkInterface => IsConnected(graph, networkInterface)).ToList();
                default:
                    throw new Exception(string.Format("the given connection mode '{0}' is not specified", mode));
            }
        }

        /// <summary>
        /// Unlike the article overload, this result is neither sorted nor materialized.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph graph, Device device)
        {
            return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingNodes(graph, device).OfType<NetworkInterface>();
        }

        public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph graph, ITransmissionMedium transmissionMedium)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (transmissionMedium == null) throw new ArgumentNullException("transmissionMedium");

            return Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingNodes(graph, transmissionMedium).OfType<NetworkInterface>();
        }

        /// <summary>
        /// Walks backwards from the network, so interfaces reached through intermediate nodes are
        /// included as well as direct members.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph graph, Network network)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == network) throw new ArgumentNullException("network");

            return Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingNodes(graph, network).OfType<NetworkInterface>();
        }

        /// <summary>
        /// Uses the slot's articles without child search, removes duplicate interfaces, drops
        /// virtual ones and keeps only the listed types. The types list must not be null, because
        /// Contains runs on it.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph graph, Slot slot, IEnumerable<string> networkTypes)
        {
            if (null == graph) throw new ArgumentNullException("graph");
            if (null == slot) throw new ArgumentNullException("slot");

            var networkInterfaces = new List<NetworkInterface>();
            foreach (var article in SlotHelper.GetArticles(graph, slot, false, false))
            {
                networkInterfaces.AddRange(GetNetworkInterfaces(graph, article));
            }

            return networkInterfaces.Distinct().Where(networkInterface => false == networkInterface.IsVirtual && networkTypes.Contains(networkInterface.NetworkType)).ToList();
        }

        /// <summary>
        /// Virtual interfaces are left out unless withVirtual is true. The type list must not be
        /// null.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph solutionGraph, Article article, IEnumerable<string> networkTypes, bool withVirtual = false)
        {
            return GetNetworkInterfaces(solutionGraph, article).Where(networlInterface => networkTypes.Contains(networlInterface.NetworkType) && (withVirtual || !networlInterface.IsVirtual)).ToList();
        }

        public static IEnumerable<Network> GetNetworks(this ISolutionGraph graph, Device device, IEnumerable<string> allowedNetworkTypes)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == device) throw new ArgumentNullException("device");

            // A null allowedNetworkTypes means no type filter. The one-argument overload relies on
            // this to return every network reachable from the device.
            return Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, device).OfType<Network>().Where(network => allowedNetworkTypes == null || allowedNetworkTypes.Contains(network.NetworkType));
        }

        public static IEnumerable<Network> GetNetworks(this ISolutionGraph graph, Device device)
        {
            return GetNetworks(graph, device, null);
        }

        public static IEnumerable<Network> GetNetworks(this ISolutionGraph graph, string networkType)
        {
            // Searches every network node in the graph, not only those below a device or article.
            return graph.GetIdentifiables<Network>().Where(n => n.NetworkType == networkType);
        }

        public static IEnumerable<Network> GetNetworks(this ISolutionGraph graph, Article article)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == article) throw new ArgumentNullException("article");

            return Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, article).OfType<Network>();
        }

        public static PhysicalConnection GetPhysicalConnection(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            // Only physical connections leaving the interface directly are seen here. Connections
            // that start at a port's connector are not.
            return solutionGraph.GetOutgoingEdges(networkInterface).OfType<PhysicalConnection>().FirstOrDefault();
        }

        public static IEnumerable<PhysicalConnection> GetPhysicalConnections(this ISolutionGraph graph, Article article)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == article) throw new ArgumentNullException("article");

            // The edge list is materialized before filtering, so the breadth-first search runs
            // once and completes before any caller changes the graph.
            return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingEdges(graph, article).ToList()
                .Where(edge => edge is PhysicalConnection).Cast<PhysicalConnection>();
        }

        public static IEnumerable<PhysicalConnection> GetPhysicalConnections(this ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == device) throw new ArgumentNullException("device");

            return DeviceHelper.GetArticles<Article>(graph, device, false)
                .SelectMany(article => GetPhysicalConnections(graph, article));
        }

        /// <summary>
        /// The connector is used as Identifiable. Only edges leaving the connector directly are
        /// returned.
        /// </summary>
        public static IEnumerable<PhysicalConnection> GetPhysicalConnections(this ISolutionGraph graph, IConnector connector)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (connector == null) throw new ArgumentNullException("connector");

            return graph.GetOutgoingEdges(connector as Identifiable).OfType<PhysicalConnection>();
        }

        public static IEnumerable<PhysicalConnection> GetPhysicalConnections(this ISolutionGraph graph, ITransmissionMedium transmissionMedium)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (transmissionMedium == null) throw new ArgumentNullException("transmissionMedium");

            return graph.GetIncomingEdges(transmissionMedium).OfType<PhysicalConnection>();
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the port has no connector, so callers must
        /// guard against null, as ReplaceConnector does with ??.
        /// </summary>
        public static IEnumerable<PhysicalConnection> GetPhysicalConnections(this ISolutionGraph graph, Port port)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");

            if (port.Connector != null)
                return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingEdges(graph, port.Connector).OfType<PhysicalConnection>();
            return null;
        }

        public static Port GetPort(ISolutionGraph graph, IConnector connector)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (connector == null) throw new ArgumentNullException("connector");

            // A connector must be the target of exactly one port. Zero ports or more than one port
            // both throw.
            var ports = graph.GetIncomingEdges(connector as Identifiable).OfType<Port>().ToList();

            if (ports.Count != 1)
            {
                throw new SolutionGraphException("connector can be connected only with one port.");
            }

            return ports.FirstOrDefault();
        }

        public static Port GetPort(ISolutionGraph graph, PhysicalConnection physicalConnection)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == physicalConnection) throw new ArgumentNullException("physicalConnection");

            // Looks at ports entering the connection's source and needs exactly one, or it throws.
            var ports = graph.GetIncomingEdges(physicalConnection.Source).Where(edge => edge is Port).OfType<Port>().ToList();

            if (ports.Count != 1)
            {
                throw new SolutionGraphException("connector can be connected only with one port.");
            }

            return ports.FirstOrDefault();
        }

        /// <summary>
        /// Walks recursively through the ports that leave this port's target. An unconnected port
        /// ends the walk with an empty list. Each port found is added to the result, followed by
        /// the ports below it.
        /// </summary>
        public static IEnumerable<Port> GetPorts(this ISolutionGraph graph, Port port)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");

            // Source equal to Target is the unconnected self-loop that AddPorts and
            // ResetPhysicalNetworkingProperties(Port) create.
            if (port.Source == port.Target)
            {
                return new List<Port>();
            }

            var ports = new List<Port>();
            foreach (
                var sourcePort in
                    graph.GetOutgoingEdges(port.Target).ToList().OfType<Port>())
            {
                ports.Add(sourcePort);
                ports.AddRange(GetPorts(graph, sourcePort));
            }
            return ports;
        }

        public static IEnumerable<Port> GetPorts(this ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            // Only ports whose Source is this interface are returned, and both connected ports and
            // self-loop ports are included.
            return solutionGraph.GetOutgoingEdges(networkInterface).OfType<Port>();
        }

        public static IEnumerable<Port> GetPorts(this ISolutionGraph solutionGraph, ITransmissionMedium transmissionMedium)
        {
            // Each physical connection must resolve to exactly one port through GetPort, or the
            // sequence throws while it is enumerated.
            return GetPhysicalConnections(solutionGraph, transmissionMedium)
                .Select(physicalConnection => GetPort(solutionGraph, physicalConnection));
        }

        public static IEnumerable<NetworkInterface> GetSlaveNetworkInterfaces(this ISolutionGraph graph, Network network)
        {
            // RunningModes gives the slave mode string for this network type, and interfaces are
            // matched on exact RunningMode.
            string runningMode = RunningModes.GetSlave(network.NetworkType);
            return GetConnectedNetworkInterfaces(graph, network).Where(port => port.RunningMode == runningMode);
        }

        public static IEnumerable<ITransmissionMedium> GetTransmissionMediums(this ISolutionGraph graph, Article article)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == article) throw new ArgumentNullException("article");

            // Any medium reachable along outgoing edges from the article counts, including media
            // reached through ports and connectors.
            return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingNodes(graph, article).OfType<ITransmissionMedium>();
        }

        public static IEnumerable<ITransmissionMedium> GetTransmissionMediums(this ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == device) throw new ArgumentNullException("device");

            return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingNodes(graph, device)
                .OfType<ITransmissionMedium>();
        }

        public static IEnumerable<ITransmissionMedium> GetTransmissionMediums(this ISolutionGraph graph, IConnector connector)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (connector == null) throw new ArgumentNullException("connector");

            // The connector is cast to Identifiable, so a connector that is not Identifiable
            // throws InvalidCastException here.
            return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingNodes(graph, (Identifiable)connector)
                .OfType<ITransmissionMedium>();
        }

        /// <summary>
        /// Tells whether every connection points at the same medium, compared by reference with the
        /// first connection's medium. Input that is not an ICollection throws. An empty collection,
        /// or one holding only nulls, counts as the same.
        /// </summary>
        public static bool HasSameTransmisionMedium(ISolutionGraph graph, IEnumerable<PhysicalConnection> physicalConnections)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            var connections = physicalConnections as ICollection<PhysicalConnection>;
            if (connections == null)
            {
                throw new ArgumentException("physicalConnections");
            }
            if (false == connections.Any() || connections.All(connection => null == connection))
            {
                return true;
            }
            var baseTransmissionMedium = connections.First().TransmissionMedium;
            return connections.All(physicalConnection => baseTransmissionMedium == physicalConnection.TransmissionMedium);
        }

        public static bool IsAddressInUse(ISolutionGraph graph, Network network, string addressToCheck)
        {
            // Compares address strings exactly and ignores interfaces without an address. An empty
            // or null address to check therefore never counts as in use.
            return GetConnectedNetworkInterfaces(graph, network).Where(np => !string.IsNullOrEmpty(np.Address)).Any(nwif => nwif.Address == addressToCheck);
        }

        /// <summary>
        /// Connected here means logically linked to a network. Physical cabling does not count.
        /// </summary>
        public static bool IsConnected(this ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            if (solutionGraph == null) throw new ArgumentNullException("solutionGraph");
            if (null == networkInterface) throw new ArgumentNullException("networkInterface");

            return null != GetNetwork(solutionGraph, networkInterface);
        }

        /// <summary>
        /// A port counts as occupied when its target is a connector and every physical connection
        /// leaving that connector has a medium. A connector with no physical connections also
        /// counts as occupied, because All is true on an empty set.
        /// </summary>
        public static bool IsPortOccupied(ISolutionGraph graph, Port port)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");

            // A port without a connector target, such as a self-loop onto its interface, is free.
            var connector = port.Target as IConnector;
            if (null == connector)
            {
                return false;
            }
            var physicalConnections = GetPhysicalConnections(graph, connector);
            return physicalConnections.All(physicalConnection => null != physicalConnection.TransmissionMedium);
        }

        /// <summary>
        /// Links each matching Dc24Volt interface of the given devices to the network. Because
        /// Connect throws on an existing link, calling this twice with the same network and devices
        /// throws on the first interface that is already linked.
        /// </summary>
        public static void Link24VoltInterfacesIntoNetwork(ISolutionGraph solutionGraph, Network network, IEnumerable<Device> devices, string interfaceType)
        {
            foreach (var device in devices)
            {
                // Interfaces are picked by the string form of their Dc24VoltInterfaceType
                // property, compared exactly with interfaceType.
                foreach (var ni in GetAllNetworkInterfaces(solutionGraph, device, "Dc24Volt").Where(ni => ni.GetProperty("Dc24VoltInterfaceType").ToString() == interfaceType))
                {
                    Connect(solutionGraph, ni, network);
                }
            }
        }

        /// <summary>
        /// Clears a property by setting it to null through SetProperty with the flag true. A null
        /// or empty key is ignored.
        /// </summary>
        private static void RemoveKeyValuePair(GraphElement element, string key)
        {
            if (string.IsNullOrEmpty(key)) return;

            element.SetProperty(key, null, true);
        }

        /// <summary>
        /// Removes only the interface node. Its network is not checked or removed, unlike in
        /// DisconnectAndRemoveNetworkInterface.
        /// </summary>
        public static void RemoveNetworkInterface(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            solutionGraph.Remove(networkInterface);
        }

        /// <summary>
        /// Swaps the connector behind a port. The old connector's media move to the new
        /// connections, the old connector is removed, and the new connector is added and becomes
        /// the port's target.
        /// </summary>
        public static void ReplaceConnector(ISolutionGraph graph, Port port, IConnector connector, List<PhysicalConnection> newConnectorConnection)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");
            if (connector == null) throw new ArgumentNullException("connector");
            // The new connector must not be in the graph yet, because it is added further down.
            if (graph.Exists(connector as Identifiable)) throw new SolutionGraphException("new connector exist in graph.");

            // GetPhysicalConnections returns null for a port without a connector, so it is turned
            // into an empty list, which then throws as having no connections.
            var physicalConnections = (GetPhysicalConnections(graph, port) ?? Enumerable.Empty<PhysicalConnection>()).ToList();
            if (physicalConnections == null || !physicalConnections.Any())
            {
                throw new SolutionGraphException("old connector has no physical connections.");
            }

            // When there are fewer new connections than media in use, the method returns without
            // changing anything. For example, two cabled media and one new connection leave the
            // graph as it was.
            if (newConnectorConnection.Count < physicalConnections.Count(conn => conn.TransmissionMedium != null))
            {
                return;
            }

            var transmissionMedia = physicalConnections.Where(conn => conn.TransmissionMedium != null)
                .Select(conn => conn.TransmissionMedium).ToList();
            // Each medium that was in use is later handed to one new connection. The count check
            // above guarantees there are at least as many new connections as media.
            var stack = new Stack<ITransmissionMedium>();
            stack.Push(transmissionMedia);

            // Pointing each old connection back at its source detaches it from its medium before
            // the old connector is removed.
            foreach (var connection in physicalConnections)
            {
                connection.Target = connection.Source;
            }
            var invisiblePhysicalConnection = physicalConnections.FirstOrDefault();
            if (null == invisiblePhysicalConnection) return;
            // The old connector is found as the source of the first physical connection.
            var invisibleConnector = invisiblePhysicalConnection.Source;
            graph.Remove(invisibleConnector);

            foreach (var physicalConnection in newConnectorConnection)
            {
                if (graph.Exists(physicalConnection)) throw new SolutionGraphException("physical connection exist in graph.");
                // Once the media run out, the remaining new connections are added without a medium
                // target.
                if (stack.Any())
                {
                    var medium = stack.Pop();
                    physicalConnection.Target = medium;
                }
                graph.AddEdge(physicalConnection);
            }


            // This type check runs after the old connector is removed and the new edges are added.
            // An unsupported type therefore throws with those changes already applied.
            if (connector is Connector)
            {
                graph.AddNode(connector as Identifiable);
            }
            else if (connector is Plug)
            {
                // A plug is registered as an article in the "NetworkArticle" container, not added
                // as a bare node.
                var articleContainer = SolutionHelper.GetArticleContainer(graph, "NetworkArticle");
                if (null == articleContainer) throw new SolutionGraphException("articleContainer is null");
                ArticleContainerHelper.AddArticles(graph, articleContainer, new[] { connector as Plug }, true);
            }
            else
            {
                throw new SolutionGraphException("connector has wrong type.");
            }
            port.Target = (Identifiable)connector;
        }

        /// <summary>
        /// Clears the device's five Dc24Volt layout keys, then unlinks the Dc24Volt interfaces of
        /// each of its articles. The device is passed to RemoveKeyValuePair, which takes a
        /// GraphElement.
        /// </summary>
        public static void ResetDc24VoltNetworkingProperties(ISolutionGraph solutionGraph, Device device)
        {
            RemoveKeyValuePair(device, "Dc24VoltPlacement");
            RemoveKeyValuePair(device, "Dc24VoltVisibility");
            RemoveKeyValuePair(device, "Dc24VoltX");
            RemoveKeyValuePair(device, "Dc24VoltY");
            RemoveKeyValuePair(device, "Dc24VoltZ");

            foreach (var article in DeviceHelper.GetArticles<Article>(solutionGraph, device, false))
            {
                ResetDc24VoltNetworkingProperties(solutionGraph, article, false);
            }
        }

        /// <summary>
        /// With searchChildArticles true, each article from ArticleHelper.GetArticles is reset with
        /// false, so the recursion goes one level deep. With false, only this article's Dc24Volt
        /// interfaces are unlinked.
        /// </summary>
        public static void ResetDc24VoltNetworkingProperties(ISolutionGraph solutionGraph, Article article, bool searchChildArticles = true)
        {
            if (null == article) throw new ArgumentNullException("article");

            if (searchChildArticles)
            {
                foreach (var child in ArticleHelper.GetArticles<Article>(solutionGraph, article, false))
                {
                    ResetDc24VoltNetworkingProperties(solutionGraph, child, false);
                }
            }
            else
            {
                foreach (var networkInterface in ArticleHelper.GetNetworkInterfaces(solutionGraph, article).Where(networkInterface=>networkInterface.NetworkType == "Dc24Volt"))
                {
                    ResetDc24VoltNetworkingProperties(solutionGraph, networkInterface);
                }
            }

        }

        /// <summary>
        /// Removes only the interface's logical connection. A null interface, or one with no link,
        /// is ignored. Address properties are not touched, unlike in the logical reset.
        /// </summary>
        public static void ResetDc24VoltNetworkingProperties(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            if (null == networkInterface)
            {
                return;
            }

            var connection = GetLogicalConnection(solutionGraph, networkInterface);
            if (null == connection)
            {
                return;
            }

            solutionGraph.Remove(connection);

        }

        /// <summary>
        /// Mirrors the Dc24Volt reset but handles every interface type except Dc24Volt, so the two
        /// resets together cover all interfaces without overlap.
        /// </summary>
        public static void ResetLogicalNetworkingProperties(ISolutionGraph solutionGraph, Article article, bool searchChildArticles = true)
        {
            if (null == article) throw new ArgumentNullException("article");

            if (searchChildArticles)
            {
                foreach (var child in ArticleHelper.GetArticles<Article>(solutionGraph, article, false))
                {
                    ResetLogicalNetworkingProperties(solutionGraph, child, false);
                }
            }
            else
            {
                foreach (var networkInterface in ArticleHelper.GetNetworkInterfaces(solutionGraph, article).Where(networkInterface=>networkInterface.NetworkType != "Dc24Volt"))
                {
                    ResetLogicalNetworkingProperties(solutionGraph, networkInterface);
                }
            }
        }

        public static void ResetLogicalNetworkingProperties(ISolutionGraph solutionGraph, Device device)
        {
            RemoveKeyValuePair(device, "LogicalNetworkPlacement");
            RemoveKeyValuePair(device, "LogicalNetworkVisibility");
            RemoveKeyValuePair(device, "LogicalNetworkX");
            RemoveKeyValuePair(device, "LogicalNetworkY");
            RemoveKeyValuePair(device, "LogicalNetworkZ");

            foreach (var article in DeviceHelper.GetArticles<Article>(solutionGraph, device, false))
            {
                ResetLogicalNetworkingProperties(solutionGraph, article, false);
            }
        }

        /// <summary>
        /// Clears Address, SubnetMask and RunningMode first, so the properties are cleared even
        /// when the interface has no logical connection to remove.
        /// </summary>
        public static void ResetLogicalNetworkingProperties(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            if (null == networkInterface)
            {
                return;
            }

            RemoveKeyValuePair(networkInterface, "Address");
            RemoveKeyValuePair(networkInterface, "SubnetMask");
            RemoveKeyValuePair(networkInterface, "RunningMode");

            var connection = GetLogicalConnection(solutionGraph, networkInterface);
            if (null == connection)
            {
                return;
            }

            solutionGraph.Remove(connection);
        }

        /// <summary>
        /// Resets each device of the project as ProjectHelper lists it with its false flag.
        /// </summary>
        public static void ResetLogicalNetworkingProperties(ISolutionGraph solutionGraph, Project project)
        {
            if (null == project) throw new ArgumentNullException("project");

            foreach (var device in ProjectHelper.GetDevices(solutionGraph, project, false))
            {
                ResetLogicalNetworkingProperties(solutionGraph, device);
            }
        }

        /// <summary>
        /// Clears the device's physical layout keys, then resets each article. The out list
        /// collects every device touched by removed connectors, so callers can refresh them.
        /// </summary>
        public static void ResetPhysicalNetworkingProperties(this ISolutionGraph graph, Device device, out List<Device> devices)
        {
            RemoveKeyValuePair(device, "PhysicalNetworkPlacement");
            RemoveKeyValuePair(device, "PhysicalNetworkVisibility");
            RemoveKeyValuePair(device, "PhysicalNetworkX");
            RemoveKeyValuePair(device, "PhysicalNetworkY");
            RemoveKeyValuePair(device, "PhysicalNetworkZ");

            devices = new List<Device>();
            foreach (var article in DeviceHelper.GetArticles<Article>(graph, device, false))
            {
                List<Device> tempDevices;
                ResetPhysicalNetworkingProperties(graph, article, out tempDevices);
                devices.AddRange(tempDevices);
            }
        }

        /// <summary>
        /// Detaches every physical connection into the medium, then deletes the medium. The
        /// affected devices are returned through the out list.
        /// </summary>
        public static void ResetPhysicalNetworkingProperties(this ISolutionGraph graph, ITransmissionMedium transmissionMedium, out List<Device> devices)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (transmissionMedium == null) throw new ArgumentNullException("transmissionMedium");

            devices = new List<Device>();
            // Each connection's source and its count of medium-bearing connections are recorded
            // before the loop changes anything, so the counts stay as they were at the start.
            foreach (var connection in GetPhysicalConnections(graph, transmissionMedium).ToList()
                .Select(physicalConnection => new
                {
                    PhysicalConnection = physicalConnection,
                    ConnectionSource = physicalConnection.Source,
                    ConnectedCount =
                        physicalConnection.Source is IConnector
                            ? GetPhysicalConnections(graph, physicalConnection.Source as IConnector).Count(conn => conn.TransmissionMedium != null)
                            : 1
                }).ToList())
            {
                // A connection straight from an interface is replugged back onto its source, which
                // detaches it while keeping the edge.
                if (connection.ConnectionSource is NetworkInterface)
                {
                    GraphExtensions.ReplugWithNewTarget(graph, connection.PhysicalConnection, connection.ConnectionSource);
                }
                else if (connection.ConnectionSource is IConnector)
                {
                    devices.Add(graph.GetParent<Device>(connection.ConnectionSource));
                    // A connector that feeds at most this one medium is removed entirely. A
                    // connector that still feeds other media keeps existing, and only this
                    // connection is detached.
                    if (connection.ConnectedCount == 0 ||
                        1 == connection.ConnectedCount)
                    {
                        graph.Remove(connection.ConnectionSource);
                    }
                    else if (1 < connection.ConnectedCount)
                    {
                        GraphExtensions.ReplugWithNewTarget(graph, connection.PhysicalConnection, connection.ConnectionSource);
                    }

                }
                else
                {
                    throw new SolutionGraphException("unknown connection source.");
                }
            }

            // Removal of a connector can also take the medium out of the graph, so the medium is
            // removed only if it is still present.
            if (graph.Exists(identifiable => identifiable == (Identifiable)transmissionMedium))
            {
                graph.Remove(transmissionMedium);
            }
        }

        /// <summary>
        /// Unplugs a port and cleans up the connectors of its neighbours. An unconnected port
        /// returns at once with an empty list.
        /// </summary>
        public static void ResetPhysicalNetworkingProperties(this ISolutionGraph graph, Port port, out List<Device> devices)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (null == port) throw new ArgumentNullException("port");

            devices = new List<Device>();
            if (port.Source == port.Target)
            {
                return;
            }

            var neighborConnectors = new List<IConnector>();
            // Neighbours are the other connectors sharing a medium with this port's connector.
            var neighborConnectorTuples = GetNeighborConnectors(graph, port.Connector);
            if (neighborConnectorTuples != null && neighborConnectorTuples.Any())
            {
                foreach (var neighborConnector in neighborConnectorTuples.ToList()
                    .Select(neighborConnector => new
                    {
                        NeighborConnector = neighborConnector.Item1,
                        MediaConnection = neighborConnector.Item2,
                        ConnectedCount = GetPhysicalConnections(graph, neighborConnector.Item1).Count(conn => conn.TransmissionMedium != null)
                    }).ToList())
                {
                    // Each neighbour must still feed at least one medium. Since a neighbour is
                    // found through a shared medium, a count of zero throws.
                    if (neighborConnector.ConnectedCount == 0)
                    {
                        throw new SolutionGraphException("An affiliated connector has no transmission medium.");
                    }

                    devices.Add(graph.GetParent<Device>(neighborConnector.NeighborConnector));

                    // A neighbour that feeds only the shared medium is queued for removal. A
                    // neighbour that feeds several media only has its connection detached.
                    if (1 == neighborConnector.ConnectedCount)
                    {
                        neighborConnectors.Add(neighborConnector.NeighborConnector);
                    }
                    else if (1 < neighborConnector.ConnectedCount)
                    {
                        GraphExtensions.ReplugWithNewTarget(graph, neighborConnector.MediaConnection, neighborConnector.MediaConnection.Source);
                    }
                }
            }

            // Queued connectors are removed after the loop, once every neighbour's count has been
            // used.
            foreach (var connector in neighborConnectors)
            {
                graph.Remove(connector as Identifiable);
            }

            // The port's own device is added after its neighbours, so the list can contain a
            // device more than once.
            devices.Add(graph.GetParent<Device>(port.Source));

            // Removes the port's connector or plug, then makes the port a self-loop onto its
            // interface.
            graph.Remove(port.Target);
            GraphExtensions.ReplugWithNewTarget(graph, port, port.Source);

        }

        /// <summary>
        /// Resets all physical networking below an article. Media connected directly to its
        /// interfaces are removed, and then every port of those interfaces is reset.
        /// </summary>
        public static void ResetPhysicalNetworkingProperties(this ISolutionGraph graph, Article article, out List<Device> devices)
        {
            devices = new List<Device>();
            // The cast works only because the default All search returns a List. Any other result
            // would make the method return early.
            var networkInterfaces = GetNetworkInterfaces(graph, article) as List<NetworkInterface>;
            if (networkInterfaces == null || !networkInterfaces.Any())
            {
                return;
            }

            // Only the first physical connection of each interface is considered, and interfaces
            // with none are skipped.
            var physicalConnections =
                networkInterfaces.Select(networkInterface => new { networkInterface = networkInterface, PhysicalConnection = GetPhysicalConnection(graph, networkInterface) })
                    .Where(physicalConnectionTuple => null != physicalConnectionTuple.PhysicalConnection).Select(physicalConnectionTuple => physicalConnectionTuple.PhysicalConnection).ToList();

            if (physicalConnections.Any())
            {
                foreach (var transmissionMedium in physicalConnections.Where(physicalConnection => null != physicalConnection.TransmissionMedium).ToList().Select(physicalConnection => physicalConnection.TransmissionMedium))
                {
                    // The medium's connections are copied before the medium is removed, so they
                    // can still be detached afterwards by pointing each back at its source.
                    var associations =
                        GetPhysicalConnections(graph, transmissionMedium)
                            .ToList();

                    graph.Remove(transmissionMedium);

                    foreach (var connection in associations)
                    {
                        connection.Target = connection.Source;
                    }
                }
            }

            // Ports are listed after the media are gone and are copied to a list, because each
            // port reset changes the graph.
            var networkInterfacePorts = networkInterfaces.SelectMany(networkInterface => GetPorts(graph, networkInterface));
            foreach (var port in networkInterfacePorts.ToList())
            {
                List<Device> tempDevices;
                ResetPhysicalNetworkingProperties(graph, port, out tempDevices);
                devices.AddRange(tempDevices);
            }

        }

        /// <summary>
        /// Works on the port alone, without a graph. It clears the four layout keys and makes the
        /// port a self-loop. The old target is not removed from any graph, and a null port is
        /// ignored.
        /// </summary>
        public static void ResetPhysicalNetworkingProperties(Port port)
        {
            if (null == port)
            {
                return;
            }
            RemoveKeyValuePair(port, "NetworkingPositionX");
            RemoveKeyValuePair(port, "NetworkingPositionY");
            RemoveKeyValuePair(port, "NetworkingPositionZ");
            RemoveKeyValuePair(port, "NetworkingPlacement");
            port.Target = port.Source;
        }

        #endregion
    }
}
