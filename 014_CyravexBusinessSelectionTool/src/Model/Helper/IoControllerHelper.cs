/*
 * Works out which devices in a solution graph act as PROFINET IO controllers or IO devices, and
 * edits the links between them. Each role hinges on a device's first Profinet network interface,
 * picked by lowest rack slot and then lowest position in the article. An "IoDevice" connection
 * runs out of an IO device's interface and into its controller's interface. The query methods read
 * these connections and the interface's "IsIoDevice" property. SetIoController adds, retargets or
 * removes that one outgoing connection, SetIoDevice writes the property, and the class keeps no
 * state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.Exceptions;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public class IoControllerHelper
    {
        /// <summary>
        /// True only when both interfaces are non-null and both resolve to non-null networks that
        /// compare equal with ==; if either interface is on no network, the result is false.
        /// </summary>
        public static bool AreConnected(ISolutionGraph graph, NetworkInterface networkInterface1, NetworkInterface networkInterface2)
        {
            if ((networkInterface1 == null) || (networkInterface2 == null))
            {
                return false;
            }

            var network1 = NetworkHelper.GetNetwork(graph, networkInterface1);
            var network2 = NetworkHelper.GetNetwork(graph, networkInterface2);
            return ((network1 != null) && (network2 != null) && (network1 == network2));
        }

        /// <summary>
        /// Climbs from the article to its owning device, then combines the device type with the
        /// article's groups. A CPU qualifies in IO-system or controller device types, while a
        /// communication processor qualifies only in controller types. For example, a communication
        /// processor inside an IO-system device gives false.
        /// </summary>
        private static bool CanArticleBeIoController(ISolutionGraph graph, IProductService productService, Article article)
        {
            var device = GetDevice(graph, article);
            if (device == null)
            {
                return false;
            }

            var deviceTypeId = device.DeviceTypeId;
            var isIoSystem = DeviceTypes.IoSystems.All.Contains(deviceTypeId);
            var isController = DeviceTypes.Controller.All.Contains(deviceTypeId);
            var isCpu = productService.IsMemberOfArticleGroup(article.Mlfb, "Cpu");
            var isCp = productService.IsMemberOfArticleGroup(article.Mlfb, "CommunicationProcessor");
            return ((isIoSystem && isCpu) || (isController && isCpu) || (isController && isCp));
        }

        /// <summary>
        /// A device with no Profinet interface is never a controller, and that includes a null
        /// device. For the "OtherDevice" type, the interface's "CanBeMaster" property decides. For
        /// every other type, one qualifying article is enough.
        /// </summary>
        public static bool CanDeviceBeIoController(ISolutionGraph graph, IProductService productService, Device device)
        {
            var networkInterface = GetFirstProfinetNetworkInterface(graph, productService, device);
            if (networkInterface == null)
            {
                return false;
            }

            if (device.DeviceTypeId == "OtherDevice")
            {
                return networkInterface.Properties.GetKeyValueAsBool("CanBeMaster");
            }
            return DeviceHelper.GetArticles<Article>(graph, device)
                .Any(article => CanArticleBeIoController(graph, productService, article));
        }

        /// <summary>
        /// Any non-null device whose type id is not an IPC passes; the graph is not read.
        /// </summary>
        public static bool CanDeviceBeIoDevice(ISolutionGraph graph, IProductService productService, Device device)
        {
            if (device == null)
            {
                return false;
            }
            var deviceTypeId = device.DeviceTypeId;
            return !IpcHelper.IsIpc(productService, deviceTypeId);
        }

        /// <summary>
        /// Reads the outgoing side, where the device is the IO device, and keeps only connections
        /// whose target is an interface. Returns null when there is no Profinet interface or no
        /// such connection.
        /// </summary>
        public static Connection GetConnectionForIoDevice(ISolutionGraph graph, IProductService productService, Device device)
        {
            var networkInterface = GetFirstProfinetNetworkInterface(graph, productService, device);
            if (networkInterface == null)
            {
                return null;
            }

            return graph.GetDirectOutgoingConnections(networkInterface, connection => connection.ConnectionType == "IoDevice" && connection.Target is NetworkInterface)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns outgoing connections first, then incoming ones, so one device's links as IO
        /// device and as controller come back together. The list is empty when the device has no
        /// Profinet interface.
        /// </summary>
        public static IEnumerable<Connection> GetConnections(ISolutionGraph graph, IProductService productService, Device device)
        {
            var connections = new List<Connection>();
            var networkInterface = GetFirstProfinetNetworkInterface(graph, productService, device);
            if (networkInterface == null)
            {
                return connections;
            }
            var outgoing = graph.GetDirectOutgoingConnections(networkInterface, connection => connection.ConnectionType == "IoDevice" && connection.Target is NetworkInterface);
            var incoming = graph.GetDirectIncomingConnections(networkInterface, connection => connection.ConnectionType == "IoDevice" && connection.Source is NetworkInterface);
            connections.AddRange(outgoing);
            connections.AddRange(incoming);
            return connections;
        }

        /// <summary>
        /// The body runs only when the result is enumerated, so the graph is read at that time. A
        /// connection is kept only when both its ends are interfaces of this network; the hash set
        /// makes each of those checks a constant-time lookup.
        /// </summary>
        public static IEnumerable<Connection> GetConnections(ISolutionGraph graph, Network.Network network)
        {
            var ioConnections = graph.GetConnections("IoDevice");
            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(graph, network);
            var networkInterfacesHashSet = new HashSet<NetworkInterface>(networkInterfaces);
            foreach (var ioConnection in ioConnections)
            {
                if (networkInterfacesHashSet.Contains(ioConnection.Source) && networkInterfacesHashSet.Contains(ioConnection.Target))
                {
                    yield return ioConnection;
                }
            }
        }

        /// <summary>
        /// Follows the device's outgoing "IoDevice" connection to its target interface and returns
        /// the device owning that interface, or null when there is no link.
        /// </summary>
        public static Device GetCurrentIoController(ISolutionGraph graph, IProductService productService, Device device)
        {
            var connection = GetConnectionForIoDevice(graph, productService, device);
            if (connection == null)
            {
                return null;
            }
            var networkInterface = connection.Target as NetworkInterface;
            if (networkInterface != null)
            {
                return NetworkHelper.GetDeviceForNetworkInterface(graph, networkInterface);
            }
            return null;
        }


        /// <summary>
        /// Walks upward depth-first through incoming edges. It skips edges from the article to
        /// itself, returns the first Device parent it meets, and otherwise searches each Article
        /// parent in turn. Returns null when no ancestor is a device.
        /// </summary>
        private static Device GetDevice(IGraph graph, Article article)
        {
            foreach (var parent in graph.GetNodesFromIncomingEdges(article))
            {
                if (parent as Article == article)
                {
                    continue;
                }
                if (parent is Device)
                {
                    return (Device)parent;
                }
                var articleParent = parent as Article;
                if (articleParent != null)
                {
                    var device = GetDevice(graph, articleParent);
                    if (null != device)
                    {
                        return device;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the connection's source interface to its device; an IoControllerException from the
        /// interface lookup passes through.
        /// </summary>
        public static Device GetDeviceForConnection(ISolutionGraph graph, Connection connection)
        {
            var networkInterface = GetNetzwerkInterfaceForConnection(graph, connection);
            return NetworkHelper.GetDeviceForNetworkInterface(graph, networkInterface);
        }

        /// <summary>
        /// First collects the device's articles that are compatible with Profinet, then tries them
        /// in ascending slot order. For each article it first looks at interfaces sitting directly
        /// on it, then at all interfaces reachable from it, keeping only those owned by one of the
        /// collected articles. Returns null when no article yields a Profinet interface.
        /// </summary>
        public static NetworkInterface GetFirstProfinetNetworkInterface(ISolutionGraph graph, IProductService productService, Device device)
        {
            if (device == null)
            {
                return null;
            }
            var applicationId = new List<string> { "Profinet" };
            var neededArticles = SolutionProductHelper.GetNetworkCompatibleArticles(graph, device, productService, applicationId).ToList();
            var neededArticleWithPosition = new List<Tuple<Article, int>>();

            foreach (var article in neededArticles)
            {
                var result = GetSlotIndexForArticle(graph, article);
                // Articles found in no slot get -1, so they sort ahead of slotted ones. For
                // example, articles at slot 3 and in no slot are tried in the order -1, then 3.
                neededArticleWithPosition.Add(new Tuple<Article, int>(article, result ?? -1));
            }

            // OrderBy is stable, so articles with the same slot index keep the order in which they
            // were collected.
            foreach (var tuple in neededArticleWithPosition.OrderBy(tuple => tuple.Item2))
            {
                // A direct interface wins at once, and the one with the lowest PositionInArticle
                // is returned.
                var networkInterfaces = NetworkHelper.GetNetworkInterfaces(graph, tuple.Item1, NetworkHelper.ConnectionMode.Direct).ToList();
                networkInterfaces = networkInterfaces.Where(ni => ni.NetworkType == "Profinet").ToList();
                if (networkInterfaces.Any())
                {
                    var nis = networkInterfaces.OrderBy((ni => ni.PositionInArticle));
                    return nis.First();
                }

                // Fallback for an article with no direct Profinet interface. The All mode can
                // reach interfaces owned by other articles, hence the filter against the collected
                // articles below.
                networkInterfaces = NetworkHelper.GetNetworkInterfaces(graph, tuple.Item1, NetworkHelper.ConnectionMode.All).ToList();
                networkInterfaces = networkInterfaces.Where(ni => ni.NetworkType == "Profinet").ToList();

                var allInterfacesInNeededArticles = new List<Tuple<NetworkInterface, Article, int>>();

                foreach (var networkInterface in networkInterfaces)
                {
                    var article = NetworkHelper.GetArticleForNetworkInterface(graph, networkInterface);
                    if (neededArticles.Contains(article))
                    {
                        var result = GetSlotIndexForArticle(graph, article);
                        allInterfacesInNeededArticles.Add(new Tuple<NetworkInterface, Article, int>(networkInterface, article, result ?? -1));
                    }
                }

                if (allInterfacesInNeededArticles.Any())
                {
                    // Groups the found interfaces by their owning article's slot index and tries
                    // the lowest group first. Inside that group, the interface with the lowest
                    // PositionInArticle is returned.
                    foreach (var group in allInterfacesInNeededArticles.GroupBy(subTuple => subTuple.Item3).OrderBy(tupleGroup => tupleGroup.Key))
                    {
                        var sortedNis = group.Select(subNetworkInterfaceTuple => subNetworkInterfaceTuple.Item1).ToList();
                        if (sortedNis.Any())
                        {
                            return sortedNis.OrderBy((ni => ni.PositionInArticle)).First();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the device's connected interfaces, removing duplicates, and their outgoing
        /// "IoDevice" connections. Returns the parent device of the first connection's target, or
        /// null when there is none.
        /// </summary>
        public static Device GetIoControllerFromConnection(ISolutionGraph graph, Device device)
        {
            var networkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(graph, device).Distinct();
            var allIoConnections = networkInterfaces.SelectMany(ni => graph.GetDirectOutgoingConnections(ni)).Where(c => c.ConnectionType == "IoDevice");
            return allIoConnections.Select(c => graph.GetParent<Device>((IIdentifiable<string>)c.Target)).FirstOrDefault();
        }

        /// <summary>
        /// Throws IoControllerException when the source is missing or is not a NetworkInterface. A
        /// null connection throws NullReferenceException before that check is reached.
        /// </summary>
        public static NetworkInterface GetNetzwerkInterfaceForConnection(ISolutionGraph graph, Connection connection)
        {
            var source = connection.Source as NetworkInterface;
            if (source == null)
            {
                throw new IoControllerException("connection.Source is null or not NetworkInterface");
            }
            return source;
        }

        /// <summary>
        /// Deferred, so every enumeration checks every device in the graph again. Distinct removes
        /// repeated entries, and the given device is left out so that it cannot be offered as its
        /// own controller.
        /// </summary>
        public static IEnumerable<Device> GetPossibleIoControllers(ISolutionGraph graph, IProductService productService, Device device)
        {
            var controllers = graph.GetIdentifiables<Device>()
                .Where(d => CanDeviceBeIoController(graph, productService, d))
                .Distinct();

            return controllers.Where(controller => controller != device);
        }

        /// <summary>
        /// Takes the smallest SlotPositionInRack among slots found for the article and its ancestor
        /// articles. For example, slots at 2 and 5 give 2, and no slots gives null.
        /// </summary>
        private static int? GetSlotIndexForArticle(ISolutionGraph graph, Article article)
        {
            var slots = GetSlots(graph, article).ToList();
            if (slots.Any())
            {
                return slots.Min(slot => slot.SlotPositionInRack);
            }
            return null;
        }

        /// <summary>
        /// Yields each incoming edge that is a Slot. When that edge's source is an Article, the
        /// recursion also yields the slots above that parent, so nested modules inherit their
        /// carrier's slots. Self-edges are skipped.
        /// </summary>
        private static IEnumerable<Slot> GetSlots(IGraph graph, Article article)
        {
            var edges = graph.GetIncomingEdges(article);
            foreach (var edge in edges)
            {
                var parent = edge.Source;
                if (parent as Article == article)
                {
                    continue;
                }
                if (edge is Slot)
                {
                    yield return edge as Slot;
                }

                var articleParent = parent as Article;
                if (articleParent != null)
                {
                    foreach (var slot in GetSlots(graph, articleParent))
                    {
                        yield return slot;
                    }
                }
            }
        }

        /// <summary>
        /// Only IO-system device types qualify. In those types, an article that is an interface
        /// module but not a CPU always makes the device an IO device. The graph is not read.
        /// </summary>
        public static bool IsArticleAlwaysIoDevice(ISolutionGraph graph, IProductService productService, Article article, string deviceTypeId)
        {
            if (!DeviceTypes.IoSystems.All.Contains(deviceTypeId))
            {
                return false;
            }
            if (null == article)
            {
                return false;
            }

            var isInterfaceModule = productService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule");
            var isCpu = productService.IsMemberOfArticleGroup(article.Mlfb, "Cpu");
            return (isInterfaceModule && !isCpu);
        }

        /// <summary>
        /// Looks at incoming "IoDevice" links on the device's first Profinet interface. The result
        /// is true when at least one link exists and every link's target has this interface's Id.
        /// </summary>
        public static bool IsDeviceIoController(ISolutionGraph graph, IProductService productService, Device device)
        {
            var firstPnIf = GetFirstProfinetNetworkInterface(graph, productService, device);
            if (null == firstPnIf)
            {
                return false;
            }

            var connections = graph.GetDirectIncomingConnections(firstPnIf, c => (c.ConnectionType == "IoDevice")).ToList();
            return connections.Any() && connections.All(conn => (conn.Target.Id == firstPnIf.Id));
        }

        /// <summary>
        /// Three cases decide the result. A device with no Profinet interface gives false. An
        /// "always" device gives true, whatever the property says. For a device that is allowed but
        /// not "always", the stored "IsIoDevice" flag decides, and an unset flag gives false.
        /// </summary>
        public static bool IsDeviceIoDevice(ISolutionGraph graph, IProductService productService, Device device)
        {
            var canDeviceBeIoDevice = IoControllerHelper.CanDeviceBeIoDevice(graph, productService, device);
            var articles = DeviceHelper.GetArticles<Article>(graph, device);
            var isAlways = canDeviceBeIoDevice && articles.Any(article =>
                                                     IoControllerHelper.IsArticleAlwaysIoDevice(graph, productService,
                                                         article, device.DeviceTypeId));

            var isChosen = canDeviceBeIoDevice && !isAlways;
            var networkInterface = GetFirstProfinetNetworkInterface(graph, productService, device);
            if (networkInterface == null)
            {
                return false;
            }
            // Null means the property was never set; in that case the fixed role in isAlways is
            // used.
            var isIoDevice = networkInterface.Properties.GetKeyValueAsBoolean("IsIoDevice");
            if (!isIoDevice.HasValue)
            {
                return isAlways;
            }
            if (isChosen)
            {
                return isIoDevice.Value;
            }
            return isAlways;
        }

        /// <summary>
        /// Needs an Ethernet network, a Profinet interface, and at least one "IoDevice" connection
        /// touching that interface at either end.
        /// </summary>
        public static bool IsProfinetIoSystem(ISolutionGraph graph, LogicalConnection logicalConnection)
        {
            if (logicalConnection.Network.NetworkType != "Ethernet")
            {
                return false;
            }
            if (logicalConnection.NetworkInterface.NetworkType != "Profinet")
            {
                return false;
            }
            return graph.GetConnections("IoDevice").Any(connection => ((NetworkInterface)connection.Source == logicalConnection.NetworkInterface) || ((NetworkInterface)connection.Target == logicalConnection.NetworkInterface));
        }

        /// <summary>
        /// Makes newController the IO device's controller, or removes the link when it is null.
        /// Assigning the current controller again returns at once, even when both are null. Throws
        /// IoControllerException when the IO device has no Profinet interface, when it has more
        /// than one outgoing "IoDevice" connection, or when the connection state does not fit the
        /// change asked for.
        /// </summary>
        public static void SetIoController(ISolutionGraph graph, IProductService productService, Device ioDevice, Device newController)
        {
            var oldController = GetCurrentIoController(graph, productService, ioDevice);
            if (oldController == newController)
            {
                return;
            }
            var networkInterface = GetFirstProfinetNetworkInterface(graph, productService, ioDevice);
            if (networkInterface == null)
            {
                throw new IoControllerException("Device has not NetworkInterface");
            }
            // Unlike GetConnectionForIoDevice, this counts outgoing "IoDevice" connections
            // whatever their target type.
            var connectionsList = graph.GetDirectOutgoingConnections(networkInterface, connect => (connect.ConnectionType == "IoDevice")).ToList();
            if (connectionsList.Count > 1)
            {
                throw new IoControllerException("Too much connections");
            }
            var connection = connectionsList.FirstOrDefault();
            var npiOfNewController = GetFirstProfinetNetworkInterface(graph, productService, newController);
            // There was no controller before, so a new connection is created and an existing one
            // is treated as an inconsistent state.
            if ((oldController == null) && (newController != null))
            {
                if (connection != null)
                {
                    throw new IoControllerException("Connection must be null");
                }
                if (npiOfNewController == null)
                {
                    throw new IoControllerException("newController has not NetworkInterface");
                }
                connection = SolutionFactory.CreateConnection();
                connection.ConnectionType = "IoDevice";
                ConnectionHelper.Add(graph, connection, networkInterface, npiOfNewController);
            }
            else
            {
                // Both the removal and the switch edit the existing connection, so it must be
                // present.
                if (connection == null)
                {
                    throw new IoControllerException("Connection must be not null");
                }
                if ((oldController != null) && (newController == null))
                {
                    ConnectionHelper.Remove(graph, connection);
                }
                else
                {
                    if (npiOfNewController == null)
                    {
                        throw new IoControllerException("newController has not NetworkInterface");
                    }
                    // A switch retargets the same connection object instead of removing it and
                    // creating a new one.
                    connection.Target = npiOfNewController;
                }
            }
        }

        /// <summary>
        /// Does nothing when the device has no Profinet interface, and writes the property only
        /// when its current value differs from the one given.
        /// </summary>
        public static void SetIoDevice(ISolutionGraph graph, IProductService productService, Device ioDevice, bool value)
        {
            var networkInterface = GetFirstProfinetNetworkInterface(graph, productService, ioDevice);
            if (networkInterface == null)
            {
                return;
            }

            if (networkInterface.Properties.GetKeyValueAsBool("IsIoDevice") != value)
            {
                networkInterface.Properties.SetKeyValue("IsIoDevice", value);
            }
        }
    }
}
