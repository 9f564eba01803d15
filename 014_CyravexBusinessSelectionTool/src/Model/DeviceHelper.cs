using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Helper methods for devices in the solution graph
    /// </summary>
    public static class DeviceHelper
    {
        /// <summary>
        /// Adds an article to a device with a direct edge.
        /// Use this method for all articles that are not being plugged, e.g. a Module to a Draw
        /// </summary>
        public static void AddArticle(this ISolutionGraph graph, Device device, params Article[] article)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            if (article == null) throw new ArgumentNullException("article");
            if (!graph.Exists(device)) throw new SolutionGraphException("device does not exist");
            foreach (var m in article)
            {
                // Rejects an article already in the graph, so a node is never added twice;
                // articles before the failing one stay added and plugged.
                if (graph.Exists(m)) throw new SolutionGraphException("module exists");
                graph.AddNode(m);
                // Reuses the public Plug overload, which adds the device-to-article edge only if
                // it does not already exist.
                Plug(graph, device, m);
            }
        }

        /// <summary>
        /// Adds an IdentifiableAssociation to a device. The IdentifiableAssociation's source or destination will be set to device
        /// throws an exception if the IdentifiableAssociation exists.
        /// </summary>
        public static void AddDeviceExtension(ISolutionGraph graph, Device device, IdentifiableAssociation association)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            if (association == null) throw new ArgumentNullException("association");
            // A device extension is a self-edge: both Source and Target end up as the device,
            // whatever the caller had set before.
            if (association.Source == null || (Device) association.Source != device)
                association.Source = device;
            if (association.Target == null || (Device) association.Target != device)
                association.Target = device;
            // The duplicate check runs after Source and Target are overwritten, so it compares the
            // association as it will actually be stored.
            if (graph.ExistsIdentifiableAssociation(association)) throw new SolutionGraphException("association exists");
            graph.AddEdge(association);
        }

        /// <summary>
        /// Creates a new IdentifiableAssociation from device to orderDelta. Will fail if orderDelta is already in the graph. 
        /// </summary>
        public static void AddOrderDelta(ISolutionGraph graph, Device device, OrderDelta orderDelta)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            if (orderDelta == null) throw new ArgumentNullException("orderDelta");
            if (!graph.Exists(device)) throw new SolutionGraphException("device does not exist");
            // The OrderDelta must be new, but the edge is still guarded below in case the graph
            // already holds one between these nodes.
            if (graph.Exists(orderDelta)) throw new SolutionGraphException("orderDelta exists");
            graph.AddNode(orderDelta);
            if (!graph.ExistsEdge(device, orderDelta))
                graph.AddEdge(new IdentifiableAssociation
                {
                    Source = device,
                    Target = orderDelta
                });
        }

        /// <param name="properties">Key-value pairs that are set as properties of the device</param>
        public static void AddProperties(Device device, List<KeyValuePair<string, object>> properties = null)
        {
            if (device == null) throw new ArgumentNullException("device");

            if (properties != null)
            {
                // Iterates over a copy, so SetProperty is not iterating the caller's list
                // directly; a null list is simply a no-op.
                foreach (var prop in properties.ToList())
                    device.SetProperty(prop.Key, prop.Value, true);
            }
        }

        /// <summary>
        /// Adds a rack to a device with a cable (association) and sets the 
        /// specified rackPositionInDevice as association property
        /// </summary>
        public static void AddRack(this ISolutionGraph graph, Device device, Rack rack, int rackPositionInDevice)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            if (rack == null) throw new ArgumentNullException("rack");
            if (!graph.Exists(device)) throw new SolutionGraphException("device does not exist");
            if (graph.Exists(rack)) throw new SolutionGraphException("rack exists");

            // The rack node must be added before plugging, because the private Plug is called with
            // the existence check enabled.
            graph.AddNode(rack);

            Plug(graph, device, rack, rackPositionInDevice, true);
        }

        /// <summary>
        /// Clears all properties except for all non-nullable-properties of the specified Device-Extension.
        /// Use the remaining clean IdentifiableAssociation for plugging or adding of new Device-Extensions
        /// </summary>
        public static void ClearDeviceExtensionProperties(ISolutionGraph graph, IdentifiableAssociation association)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (association == null) throw new ArgumentNullException("association");
            // The properties are copied into a dictionary first, so removing keys from
            // association.Properties does not change the sequence being iterated.
            IdentifiableAssociationHelper.GetGraphPathProperties(association).ToDictionary(pair => pair.Key, pair => pair.Value).ForEach(property =>
            {
                association.Properties.Remove(property.Key);
            });
        }

        /// <summary>
        /// Clears all properties except for all non-nullable-properties of the DeviceExtension of the specified Device
        /// for plugging or adding of new DeviceExtensions (for the specified device)
        /// </summary>
        public static void ClearDeviceExtensionProperties(ISolutionGraph graph, Device device)
        {
            // A device without a self-edge extension is left untouched instead of throwing.
            var deviceExtension = DeviceHelper.GetDeviceExtension(graph, device);
            if (deviceExtension != null)
                DeviceHelper.ClearDeviceExtensionProperties(graph, deviceExtension);
        }

        /// <summary>
        /// Returns all accessory articles in all modules in a device.
        /// </summary>
        public static IEnumerable<Accessory> GetAccessoriesInModules(this ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            return GetModules(graph, device).SelectMany(module => ModuleHelper.GetAccessories(graph, module));
        }

        /// <summary>
        /// Returns all articles in the in the device.
        /// </summary>
        /// <param name="includeOrderOnly">Determines whether OrderOnly-Articles are returned</param>
        public static IEnumerable<T> GetArticles<T>(this ISolutionGraph graph, Device device,
            bool includeOrderOnly = false) where T : Article
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            // The search stops at NetworkInterface nodes, so articles behind network interfaces
            // are not collected for this device.
            return ((Cyravex.Graph.Graph) graph).SearchBreathFirstOutgoing2(device, null, node => node is NetworkInterface).Where(node =>
            {
                // A node passes if its Type is "Article" or it is an Article instance; nodes typed
                // "OrderDelta" are always excluded.
                if (node.Type != "Article" && !(node is Article)) return false;
                if (node.Type == "OrderDelta") return false;
                // With includeOrderOnly true, OrderOnly articles are dropped; with false, all
                // pass, which is the reverse of what the parameter name says.
                return !includeOrderOnly || !node.IsOrderOnly();
            }).OfType<T>().Select(article => article).Distinct();
        }

        /// <summary>
        /// Returns all articles in the in the device.
        /// This method doesn't search any plugged Modules or Racks!
        /// </summary>
        /// <param name="withOrderDelta">Determines whether OrderDelta-Articles are returned</param>
        public static IEnumerable<T> GetArticlesDirectlyInDevice<T>(this ISolutionGraph graph, Device device,
            bool withOrderDelta = true) where T : Article
        {
            var nodes = graph.GetNodesFromOutgoingEdges<T>(device);
            // Only direct outgoing neighbours are returned, nothing below racks or modules.
            if (withOrderDelta) return nodes;
            return nodes.Where(article => !(article is OrderDelta));
        }

        /// <summary>
        /// Returns only articles pluged in Racks.
        /// </summary>
        public static IEnumerable<Article> GetArticlesPluggedInRacks(this ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            var foundArticles = new HashSet<Article>();
            // Each rack's slots are materialised into a list so they can be indexed by position.
            foreach (var rackSlots in GetRacks(graph, device).Select(rack => RackHelper.GetSlots(graph, rack).ToList()))
            {
                for (var i = 0; i < rackSlots.Count(); i++)
                {
                    var articles = SlotHelper.GetArticles(graph, rackSlots[i], false, false);
                    // A slot without articles may yield null, which is skipped.
                    if (articles == null) continue;
                    foreach (var article in articles)
                    {
                        // An article reachable from several slots or racks is yielded only once,
                        // in first-seen order.
                        if (foundArticles.Contains(article)) continue;
                        foundArticles.Add(article);
                        yield return article;
                    }
                }
            }
        }

        /// <summary>
        /// Returns all graph elements contained in composite hierarchy, starting at root "Device".
        /// Only nodes that can be reached via outgoing edges are added.
        /// </summary>
        public static IEnumerable<Identifiable> GetComponents(ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            // A device not in the graph yields an empty list instead of throwing.
            if (!graph.Exists(device)) return new List<Identifiable>();
            // The device itself is always the first element, followed by every node reachable
            // through outgoing edges in breadth-first order.
            var rv = new List<Identifiable> {device};
            rv.AddRange(Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, device).OfType<Identifiable>().ToList());
            return rv;
        }

        /// <summary>
        /// Returns DeviceExtension of specified Device if available. Returns null if Device has no DeviceExtension
        /// </summary>
        public static IdentifiableAssociation GetDeviceExtension(ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            // Only the first self-edge is returned; any further ones are ignored.
            return graph.GetIdentifiableAssociations(e => e.Source as Device == device &&
                                                          e.Target as Device == device).FirstOrDefault();
        }

        /// <summary>
        /// Returns all modules NOT plugged in Racks but directly plugged in the device.
        /// </summary>
        public static IEnumerable<Module> GetModules(this ISolutionGraph graph, Device device, bool includeOrderOnly = false)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            // Despite the summary, this walks every node reachable by outgoing edges, including
            // modules inside racks, and removes duplicates.
            return
                Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, device)
                    .OfType<Module>()
                    .Where(n => !includeOrderOnly || !n.IsOrderOnly())
                    .Distinct();
        }

        /// <summary>
        /// Get all modules directly plugged in this device without checking the slots position the modules are plugged in.
        /// Use this methods when you don't know the device's type or only want to access the modules without their corresponding slot
        /// </summary>
        public static IEnumerable<Module> GetModulesNotPlugged(this ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            return graph.GetNodesFromOutgoingEdges<Module>(device)
                .Where(node => node.Type == "Module" && !node.IsOrderOnly());
        }


        /// <summary>
        /// Returns all modules plugged in racks.
        /// </summary>
        public static IEnumerable<Module> GetModulesPluggedInRacks(this ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            var modules = new HashSet<Module>();
            // Slots are visited in ascending SlotPositionInRack, so modules come out in rack order
            // then slot order.
            foreach (var rackSlots in GetRacks(graph, device).Select(rack => RackHelper.GetSlots(graph, rack).OrderBy(slot => slot.SlotPositionInRack)))
            {
                foreach (var slot in rackSlots)
                {
                    var m = SlotHelper.GetModule(graph, slot);
                    if (m == null) continue;
                    // A module that occupies several slots is yielded only once.
                    if (modules.Contains(m)) continue;
                    modules.Add(m);
                    yield return m;
                }
            }
        }

        /// <summary>
        /// Returns only OrderDelta nodes linked directly from the device.
        /// </summary>
        public static IEnumerable<OrderDelta> GetOrderDeltas(ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            return graph.GetNodesFromOutgoingEdges<OrderDelta>(device);
        }

        /// <summary>
        /// Returns all plugged modules in the whole graph structure beginning with the specified device as root node.
        /// </summary>
        public static IEnumerable<Module> GetPluggedModulesRecursively(ISolutionGraph graph, Device device)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            var modules = GetModulesPluggedInRacks(graph, device);
            // Depth-first, pre-order: each rack module is yielded before the modules plugged into
            // it.
            foreach (var module in modules)
            {
                yield return module;
                foreach (var subModule in GetPluggedModulesRecursively(graph, module))
                    yield return subModule;
            }
        }


        /// <summary>
        /// Returns all nested plugged modules in the whole graph structure beginning 
        /// with the specified module (root node except the specified device).
        /// </summary>
        public static IEnumerable<Module> GetPluggedModulesRecursively(ISolutionGraph graph, Module module)
        {
            // Only Slot associations from the module count; a slot whose Source equals its Target
            // is the module's own dummy slot and is skipped.
            var plugModules =
                graph.GetOutgoingAssociations(module)
                .OfType<Slot>()
                .Where(s => s.Source != s.Target) //not the own slot dummy
                .OrderBy(s => s.SlotPositionInRack)
                .Select(s => s.Target).OfType<Module>();
            foreach (var subModule in plugModules)
            {
                yield return subModule;
                // Recursion has no cycle guard; it ends only if module plugging forms no loop.
                foreach (var subSubModule in GetPluggedModulesRecursively(graph, subModule))
                    yield return subSubModule;
            }
        }

        /// <summary>
        /// Retrieves all racks plugged into the specified device and sorts the racks if specified by the parameter <paramref name="withRackSorting"/>
        /// </summary>
        public static IEnumerable<Rack> GetRacks(this ISolutionGraph graph, Device device, bool withRackSorting = false)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            var racks =
                graph.GetNodesFromOutgoingEdges<Rack>(device).Where(node => !node.IsOrderOnly());
            if (!withRackSorting)
                return racks;
            //Sort racks explicitly, if desired
            return racks.OrderBy(rack =>
            {
                // Racks without a position, or with one that is not an integer, sort as position
                // 0; for example, racks "2", missing and "1" sort as missing, "1", "2".
                var rackPosInDevice = graph.GetAssociations(device, rack).FirstOrDefault()?.Properties.GetKeyValue("RackPositionInDevice");
                if (rackPosInDevice == null) return 0;
                var rPID = 0;
                return Int32.TryParse(rackPosInDevice.ToString(), out rPID) ? rPID : 0;
            });
        }

        /// <summary>
        /// Returns all unplugged articles hanging directly at device.
        /// This method doesn't search any plugged Modules or Racks!
        /// </summary>
        public static IEnumerable<T> GetUnpluggedArticles<T>(this ISolutionGraph graph, Device device) where T : Article
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            return graph.GetNodesFromOutgoingEdges<T>(device)
                .Where(node => !node.IsOrderOnly())
                .Where(node => !(node is OrderDelta));
        }

        /// <summary>
        /// Returns if the specified device is the masterDevice of the specified NetworkType
        /// </summary>
        public static bool IsMasterDevice(ISolutionGraph solutionGraph, IProductService productService,
            Device device, string networkType)
        {
            switch (networkType)
            {
                // For Ethernet the master is decided by whether the device can act as an IO
                // controller, not by interface running modes.
                case "Ethernet":
                    return IoControllerHelper.CanDeviceBeIoController(solutionGraph, productService, device);
                default:
                    return
                        NetworkHelper.GetNetworkInterfaces(solutionGraph, device)
                            .Any(ni => ni.RunningMode != null && ni.RunningMode == RunningModes.GetMaster(ni.NetworkType));
            }
        }

        /// <summary>
        /// Plugs an article to a device with an edge. Always uses associations for all plugged articles.
        /// Can be used for racks in one call, use other methods for separate positioning of racks.
        /// </summary>
        public static void Plug(ISolutionGraph graph, Device device, params Article[] article)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            if (article == null) throw new ArgumentNullException("article");
            if (!graph.Exists(device)) throw new SolutionGraphException("device does not exist");
            foreach (var m in article)
            {
                // A null entry throws, but entries before it have already been plugged.
                if (m == null) throw new SolutionGraphException("elements of module must not be null");
                if (!graph.Exists(m)) throw new SolutionGraphException("module does not exist");
                // An existing edge is kept, so plugging the same article twice is a no-op.
                if (!graph.ExistsEdge(device, m))
                    graph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(device, m));
            }
        }

        // helper, actual plugging method
        private static void Plug(ISolutionGraph graph, Device device, Rack rack, int rackPositionInDevice,
            bool checkNodeExistence)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (device == null) throw new ArgumentNullException("device");
            if (rack == null) throw new ArgumentNullException("rack");
            // AddRack has just added the rack node, so this check confirms both ends exist before
            // the edge is created.
            if (checkNodeExistence)
            {
                if (!graph.Exists(device)) throw new SolutionGraphException("device does not exist");
                if (!graph.Exists(rack)) throw new SolutionGraphException("rack does not exist");
            }
            // If the edge already exists, its stored RackPositionInDevice is not updated to the
            // new value.
            if (!graph.ExistsEdge(device, rack))
            {
                var a = SolutionFactory.CreateIdentifiableAssociation(device, rack);
                // Stored as an invariant-culture string so GetRacks can parse it back with
                // Int32.TryParse; for example, 3 becomes "3".
                a.Properties.Add("RackPositionInDevice",
                    rackPositionInDevice.ToString(System.Globalization.CultureInfo.InvariantCulture));
                graph.AddEdge(a);
            }
        }
    }
}
