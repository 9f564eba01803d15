/*
 * Keeps a solution's configuration as a graph. One solution node owns projects, projects own
 * devices, and devices own racks, modules, accessories and order deltas. A slot is an edge of its
 * rack that points back at the rack while empty and at a module or article once filled. The Create
 * methods build an element through SolutionFactory and attach it with a protected Add, which adds
 * the node and then links it to its parent; for articles they then copy IsOrder from the device
 * above, so the parent link must come first. The Plug methods only link nodes already in the
 * graph. The queries walk edges up or down, often skipping order-only nodes, and Remove deletes a
 * node with its subtree while emptying slots and keeping networks that are still owned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Collections.Generic;
using System.Globalization;
using BreathFirst = Cyravex.Graph.Algorithms.Search<Cyravex.Graph.IGraph, Cyravex.Graph.INode, Cyravex.Graph.IEdge>.BreathFirst;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Parent–child links made here are edges from SolutionFactory.CreateIdentifiableAssociation.
    /// Slot is itself an edge whose Source is its rack, so slots are found among the rack's
    /// outgoing composite edges rather than among the nodes.
    /// </summary>
    [Serializable]
    public class SolutionGraph : Graph.Graph, ISolutionGraph
    {
        /// <summary>
        /// Raised with the parent node once per Plug call that links children, after the loop and
        /// even when no new edge was made; the only handler attached is OnPlugged.
        /// </summary>
        private event Action<Node> Plugged;

        #region Constructors

        /// <summary>
        /// Attaches OnPlugged, so Plugged is never null on graphs built through this constructor.
        /// </summary>
        public SolutionGraph() : base()
        {
            Plugged += OnPlugged;
        }

        /// <summary>
        /// Restores state through the base deserialization constructor; unlike the default
        /// constructor it attaches no handler to Plugged, and every Plug checks the event for null
        /// before raising it.
        /// </summary>
        protected SolutionGraph(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

        #region Changers

        /// <summary>
        /// Adds each project as a node and links it to the existing solution, skipping a
        /// solution–project edge that already exists. Unlike the Plug overloads it does not test
        /// elements for null and does not raise Plugged.
        /// </summary>
        public void Add(Solution solution, params Project[] project)
        {
            if (null == solution) throw new ArgumentNullException("solution");
            if (null == project) throw new ArgumentNullException("project");
            if (false == ExistsNode(solution)) throw new SolutionGraphException("solution does not exist");

            foreach (var item in project)
            {
                AddNode(item);

                if (false == ExistsEdge(solution, item)) 
                    AddEdge(SolutionFactory.CreateIdentifiableAssociation(solution, item));
            }            
        }

        /// <summary>
        /// Each device is added as a node first, then linked through Plug, which rechecks that both
        /// nodes exist and raises Plugged with the project once per device.
        /// </summary>
        protected void Add(Project project, params Device[] device)
        {
            if (null == project) throw new ArgumentNullException("project");
            if (null == device) throw new ArgumentNullException("device");
            if (false == ExistsNode(project)) throw new SolutionGraphException("project does not exist");

            foreach (var item in device)
            {
                AddNode(item);
                Plug(project, item);
            }
        }

        /// <summary>
        /// Allows one solution per graph: the check looks for any node whose Type is "Solution",
        /// not for this instance, so a second CreateSolution throws.
        /// </summary>
        public void Add(Solution solution)
        {
            if (null == solution) throw new ArgumentNullException("solution");
            if (true  == ExistsIdentifiable(i => i.Type == "Solution"))
                throw new SolutionGraphException("solution exists");

            AddNode(solution);
        }

        /// <summary>
        /// One accessory per call; the following Plug raises Plugged with the module.
        /// </summary>
        protected void Add(Module module, Accessory accessory)
        {
            if (null == module) throw new ArgumentNullException("module");
            if (null == accessory) throw new ArgumentNullException("accessory");
            if (false == ExistsNode(module)) throw new SolutionGraphException("module node does not exist");

            AddNode(accessory);
            Plug(module, accessory);
        }

        /// <summary>
        /// Each article is added as a node and then linked under the device by Plug, which raises
        /// Plugged with the device once per item.
        /// </summary>
        protected void Add(Device device, params Article[] article)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == article) throw new ArgumentNullException("article");
            if (false == ExistsNode(device)) throw new SolutionGraphException("device does not exist");

            foreach (var item in article)
            {
                AddNode(item);
                Plug(device, item);
            }
        }

        /// <summary>
        /// The slot must already be an edge in the graph. The module node is added and becomes the
        /// slot's Target, with the existence check off because the module was just added; no
        /// Plugged is raised on this path.
        /// </summary>
        protected void Add(Slot slot, Module module)
        {
            if (null == slot) throw new ArgumentNullException("slot");
            if (null == module) throw new ArgumentNullException("module");
            if (false == ExistsEdge(slot)) throw new SolutionGraphException("slot does not exist");

            AddNode(module);
            Plug(slot, false, module);
        }


        #region OrderDelta
        /// <summary>
        /// Order deltas hang directly under the solution; the Solution/OrderDelta Plug raises
        /// Plugged with the solution once per item.
        /// </summary>
        protected void Add(Solution solution, params OrderDelta[] orderDelta)
        {
            if (null == solution) throw new ArgumentNullException("solution");
            if (null == orderDelta) throw new ArgumentNullException("orderDelta");
            if (false == ExistsNode(solution)) throw new SolutionGraphException("solution does not exist");

            foreach (var item in orderDelta)
            {
                AddNode(item);
                Plug(solution, item);
            }
        }

        /// <summary>
        /// Same as the solution overload but with a device parent; CreateOrderDelta comes through
        /// here.
        /// </summary>
        protected void Add(Device device, params OrderDelta[] orderDelta)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == orderDelta) throw new ArgumentNullException("orderDelta");
            if (false == ExistsNode(device)) throw new SolutionGraphException("device does not exist");

            foreach (var item in orderDelta)
            {
                AddNode(item);
                Plug(device, item);
            }
        }
        #endregion OrderDelta

        #region AddDeviceComponents
        /// <summary>
        /// Positions continue from how many racks the device already has: with two racks present,
        /// adding three more gives positions 2, 3 and 4. The device check is done per rack in the
        /// overload below.
        /// </summary>
        protected void Add(Device device, params Rack[] rack)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == rack) throw new ArgumentNullException("rack");
            int RackPositionInDevice = GetNodesFromOutgoingEdges<Rack>(device).Count();
            foreach (var item in rack)
            {
                Add(device, item, RackPositionInDevice);
                RackPositionInDevice++;
            }
        }

        /// <summary>
        /// Adds the rack and links it with its position stored on the edge; Plug's existence check
        /// is off because the device was checked just above and the rack was just added.
        /// </summary>
        protected void Add(Device device, Rack rack, int rackPositionInDevice)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == rack) throw new ArgumentNullException("rack");
            if (false == ExistsNode(device)) throw new SolutionGraphException("device does not exist");

            AddNode(rack);
            Plug(device, rack, rackPositionInDevice, false);
        }
        #endregion AddDeviceComponents

        #region AddRackComponents
        /// <summary>
        /// Appends slots after those the rack already has, counted as Slot edges among its outgoing
        /// composite edges: with slots 0 to 3 present, the first new slot gets 4. It counts slots
        /// rather than taking the highest position, so with gaps in the numbering the new numbers
        /// still start at the count.
        /// </summary>
        protected void Add(Rack rack, IEnumerable<Slot> slots)
        {
            if (null == rack) throw new ArgumentNullException("rack");
            if (null == slots) throw new ArgumentNullException("slots");
            if (false == ExistsNode(rack)) throw new SolutionGraphException("rack does not exist");

            var slotPosition = 0;
            var slotsInRack = GetOutgoingEdges(rack, AggregationType.Composite).Where(n => n.Type == "Slot");
            if (slotsInRack != null)
            {
                slotPosition = slotsInRack.Count();
            }

            int slotPositionInRack = slotPosition;
            foreach (var slot in slots)
            {
                Add(rack, slot, slotPositionInRack);
                slotPositionInRack++;
            }
        }

        /// <summary>
        /// Same numbering as the IEnumerable overload, for slots passed one by one or as an array.
        /// </summary>
        protected void Add(Rack rack, params Slot[] slot)
        {
            if (null == rack) throw new ArgumentNullException("rack");
            if (null == slot) throw new ArgumentNullException("slot");
            if (false == ExistsNode(rack)) throw new SolutionGraphException("rack does not exist");

            var slotPosition = 0;
            var slotsInRack = GetOutgoingEdges(rack, AggregationType.Composite).Where(n => n.Type == "Slot");
            if (slotsInRack != null)
            {
                slotPosition = slotsInRack.Count();
            }

            int slotPositionInRack = slotPosition;
            foreach (var item in slot)
            {
                Add(rack, item, slotPositionInRack);
                slotPositionInRack++;
            }
        }

        /// <summary>
        /// Registers the slot as an edge before Plug fills in its ends. Plug then points Source and
        /// Target at the rack, which makes the slot empty, and records the position. No check is
        /// made for another slot at the same position.
        /// </summary>
        protected void Add(Rack rack, Slot slot, int slotPositionInRack)
        {
            if (null == rack) throw new ArgumentNullException("rack");
            if (null == slot) throw new ArgumentNullException("slot");
            AddEdge(slot);
            Plug(rack, slot, slotPositionInRack, false);
        }
        #endregion AddRackComponents
        #endregion Changers

        #region Calculators

        /// <summary>
        /// Builds a fresh graph with SolutionGraphFactory and copies this one into it through that
        /// factory, so the result is the graph type the factory creates.
        /// </summary>
        public override object Clone()
        {
            var factory = new SolutionGraphFactory();
            var graph = factory.CreateGraph();
            factory.CloneGraph(this, graph);
            return graph;
        }
        #region Create

        /// <summary>
        /// The accessory is attached to the device first because SetIsOrderFromParentDevice finds
        /// the device by walking up from the new accessory through that link.
        /// </summary>
        public Accessory CreateAccessory(Device device, string mlfb)
        {
            var accessory = SolutionFactory.CreateAccessory(mlfb);
            Add(device, accessory);
            SetIsOrderFromParentDevice(accessory);
            return accessory;
        }

        /// <summary>
        /// IsOrder still comes from the first device found above the module, so the module must
        /// already sit under a device or SetIsOrderFromParentDevice throws.
        /// </summary>
        public Accessory CreateAccessory(Module module, string mlfb)
        {
            var accessory = SolutionFactory.CreateAccessory(mlfb);
            Add(module, accessory);
            SetIsOrderFromParentDevice(accessory);
            return accessory;
        }

        /// <summary>
        /// Order deltas are not given the device's IsOrder.
        /// </summary>
        public OrderDelta CreateOrderDelta(Device device, string mlfb)
        {
            var orderDelta = SolutionFactory.CreateOrderDelta(mlfb);
            Add(device, orderDelta);
            return orderDelta;
        }

        /// <summary>
        /// The project must already be in the graph.
        /// </summary>
        public Device CreateDevice(Project project, string name, string deviceType)
        {
            var device = SolutionFactory.CreateDevice(name, deviceType);
            Add(project, device);
            return device;
        }

        /// <summary>
        /// Attaches the module directly under the device, not through a slot, then copies IsOrder
        /// from that device.
        /// </summary>
        public Module CreateModule(Device device, string mlfb)
        {
            var module = SolutionFactory.CreateModule(mlfb);
            Add(device, module);
            SetIsOrderFromParentDevice(module);
            return module;
        }

        /// <summary>
        /// Same steps as CreateModule for a module the caller has already built.
        /// </summary>
        public void AddModule(Device device, Module module)
        {
            Add(device, module);
            SetIsOrderFromParentDevice(module);
        }

        /// <summary>
        /// The module must be in the graph; IsOrder is taken from the nearest device above the
        /// module.
        /// </summary>
        public void AddAccessory(Module module, Accessory accessory)
        {
            Add(module, accessory);
            SetIsOrderFromParentDevice(accessory);
        }

        public void AddAccessory(Device device, Accessory accessory)
        {
            Add(device, accessory);
            SetIsOrderFromParentDevice(accessory);
        }

        /// <summary>
        /// Puts the module in an existing slot; the device for IsOrder is then found by walking up
        /// from the module through the slot's rack.
        /// </summary>
        public Module CreateModule(Slot slot, string mlfb)
        {
            var module = SolutionFactory.CreateModule(mlfb);
            Add(slot, module);
            SetIsOrderFromParentDevice(module);
            return module;
        }

        /// <summary>
        /// The solution must already be in the graph.
        /// </summary>
        public Project CreateProject(Solution solution, string name)
        {
            var project = SolutionFactory.CreateProject(name);
            Add(solution, project);
            return project;
        }

        /// <summary>
        /// The rack takes the next position after the device's existing racks, then IsOrder from
        /// the device.
        /// </summary>
        public Rack CreateRack(Device device, string mlfb)
        {
            var rack = SolutionFactory.CreateRack(mlfb);
            Add(device, rack);
            SetIsOrderFromParentDevice(rack);
            return rack;
        }

        /// <summary>
        /// The slot's position is the rack's current slot count.
        /// </summary>
        public Slot CreateSlot(Rack rack)
        {
            var slot = SolutionFactory.CreateSlot();
            Add(rack, slot);
            return slot;
        }
        
        public Slot CreateSlot(Rack rack, string name)
        {
            var slot = SolutionFactory.CreateSlot();
            slot.Name = name;
            Add(rack, slot);
            return slot;
        }
        
        /// <summary>
        /// Each Add recounts the rack's slots, so positions follow enumeration order: on an empty
        /// rack, names "X1" and "X2" get positions 0 and 1. The list is filled eagerly, so all
        /// slots exist when it returns.
        /// </summary>
        public IEnumerable<Slot> CreateSlots(Rack rack, IEnumerable<string> slotNames)
        {
            var list = new List<Slot>();
            foreach (var name in slotNames)
            {
                var slot = SolutionFactory.CreateSlot();
                slot.Name = name;
                Add(rack, slot);
                list.Add(slot);
            }
            return list;
        }

        /// <summary>
        /// Uses the given position as is, without checking whether another slot already has it.
        /// </summary>
        public Slot CreateSlot(Rack rack, int slotPositionInRack)
        {
            if (null == rack) throw new ArgumentNullException("rack");
            var slot = SolutionFactory.CreateSlot();
            Add(rack, slot, slotPositionInRack);
            return slot;
        }

        public Slot CreateSlot(Rack rack, string name, int slotPositionInRack)
        {
            if (null == rack) throw new ArgumentNullException("rack");
            var slot = SolutionFactory.CreateSlot();
            slot.Name = name;
            Add(rack, slot, slotPositionInRack);
            return slot;
        }

        /// <summary>
        /// Throws if the graph already has a solution.
        /// </summary>
        public Solution CreateSolution(string name)
        {
            var solution = SolutionFactory.CreateSolution(name);
            Add(solution);
            return solution;
        }

        #endregion Create

        /// <summary>
        /// Copies everything reachable through outgoing edges of all aggregation types, then drops
        /// non-composite edges whose source or target is missing from the subgraph, which cuts
        /// associations leading out of the subtree. Composite edges, slots among them, are not
        /// checked this way.
        /// </summary>
        public ISolutionGraph CreateSubGraphFromOutgoingEdges(Identifiable identifiable)
        {
            var subgraph = new GraphFactory().CreateSubGraphFromOutgoingEdges(this, new SolutionGraph(), identifiable, AggregationType.All);
            var edgesWithoutNodes = new List<IEdge>();
            foreach (var edge in subgraph.Edges)
            {
                if (false == edge.IsOfAggregation(AggregationType.Composite))
                {
                    if (false == subgraph.Nodes.Contains(edge.Source)
                        || false == subgraph.Nodes.Contains(edge.Target))
                        edgesWithoutNodes.Add(edge);
                }
            }
            if (edgesWithoutNodes.Any())
                subgraph.RemoveEdges(edgesWithoutNodes);

            // Cast with as, so the result is null if the factory returns a graph that is not an
            // ISolutionGraph.
            return subgraph as ISolutionGraph;
        }
        #region Exists

        public bool ExistsIdentifiable(Identifiable identifiable)
        {
            return ExistsNode(identifiable);
        }

        public bool ExistsIdentifiable(IIdentifiable<string> identifiable)
        {
            // Dispatches on the runtime type: nodes and edges are looked up in their own
            // collections, and anything else throws.
            if (identifiable is Node)
                return ExistsNode(identifiable as Node);
            else if (identifiable is Edge)
                return ExistsEdge(identifiable as Edge);
            else
                throw new SolutionGraphException("identifiable is not from type node or edge");
        }

        /// <summary>
        /// Each node is cast with as, so a node that is not Identifiable reaches the predicate as
        /// null; the result is true on the first match.
        /// </summary>
        public bool ExistsIdentifiable(Func<Identifiable, bool> predicate)
        {
            return Nodes.Any(n => predicate(n as Identifiable));
        }

        public bool ExistsIdentifiableAssociation(IdentifiableAssociation association)
        {
            return ExistsEdge(association);
        }
        #endregion Exists

        /// <summary>
        /// Direct children whose Type is exactly "Accessory" and that are not order-only.
        /// </summary>
        public IEnumerable<Accessory> GetAccessories(Device device)
        {
            return GetNodesFromOutgoingEdges<Accessory>(device)
                .Where(node => node.Type == "Accessory" 
                    && false == SolutionGraphHelper.IsOrderOnly(node));
        }

        public IEnumerable<Accessory> GetAccessories(Module module)
        {
            return GetNodesFromOutgoingEdges<Accessory>(module)
                .Where(node => node.Type == "Accessory"
                    && false == SolutionGraphHelper.IsOrderOnly(node));
        }

        /// <summary>
        /// No Type or order-only filter: every Accessory child of the module.
        /// </summary>
        public IEnumerable<Accessory> GetAccessoriesIncludingOrderOnly(Module module)
        {
            return GetNodesFromOutgoingEdges<Accessory>(module);
        }
       

        /// <summary>
        /// Every Project node, whichever solution links it.
        /// </summary>
        public IEnumerable<Project> GetAllProjectsInGraph()
        {
            return Nodes.OfType<Project>();
        }

        /// <summary>
        /// Searches the whole subtree below the device. A node passes if its Type is "Article",
        /// whether or not it is order-only, or if it is any other Article whose Type is not
        /// "OrderDelta" and that is not order-only.
        /// </summary>
        public IEnumerable<Article> GetArticles(Device device)
        {
            return BreathFirst.OutgoingNodes(this, device)
                .Where(node => node.Type == "Article"
                    || (node is Article && node.Type != "OrderDelta"
                    && false == SolutionGraphHelper.IsOrderOnly(node)))
                .Cast<Article>();
        }

        /// <summary>
        /// Every Article in the subtree, order-only ones and order deltas included.
        /// </summary>
        public IEnumerable<Article> GetArticlesIncludingOrderArticles(Device device)
        {
            return BreathFirst.OutgoingNodes(this, device)
                .OfType<Article>();
        }

        /// <summary>
        /// First Device met when walking incoming edges breadth-first from the node; null if there
        /// is none.
        /// </summary>
        public Device GetDevice(Identifiable identifiable)
        {
            return BreathFirst.IncomingNodes(this, identifiable)
                .OfType<Device>().FirstOrDefault();
        }

        /// <summary>
        /// The walk starts at the association's source node.
        /// </summary>
        public Device GetDevice(IdentifiableAssociation association)
        {
            return BreathFirst.IncomingNodes(this, association.Source)
                .OfType<Device>().FirstOrDefault();
        }

        public IEnumerable<Device> GetDevices(Project project)
        {
            return GetNodesFromOutgoingEdges<Device>(project);
        }

        /// <summary>
        /// All devices reachable from the graph's solution, across every project.
        /// </summary>
        public IEnumerable<Device> GetDevices()
        {
            return BreathFirst.OutgoingNodes(this, GetSolution()).OfType<Device>();
        }

        /// <summary>
        /// Direct children whose Type is "Module" and that are not order-only.
        /// </summary>
        public IEnumerable<Module> GetModules(Device device)
        {
            return GetNodesFromOutgoingEdges<Module>(device)
                .Where(node => node.Type == "Module"
                    && false == SolutionGraphHelper.IsOrderOnly(node));
        }

        /// <summary>
        /// First direct parent of the article that is a Module.
        /// </summary>
        public Module GetModule(Article article)
        {
            return GetNodesFromIncomingEdges(article).FirstOrDefault(n => n is Module) as Module;
        }

        /// <summary>
        /// Searches if the target of a slot exists and if the target is a module.
        /// </summary>
        /// <param name="slot">The selected slot.</param>
        /// <returns>
        ///   <c>null</c> if the slot has no module; otherwise module</returns>
        public Module GetModule(Slot slot)
        {
            if (null == slot) throw new ArgumentNullException("slot");

            // An empty slot points back at its rack, so it yields null here; an order-only module
            // is also treated as absent.
            if ("Module" != slot.Target.Type)
                return null;

            if (slot.Target is Module && false == SolutionGraphHelper.IsOrderOnly(slot.Target))
                return slot.Target as Module;

            return null;
        }


        /// <summary>
        /// All order deltas reachable below the node.
        /// </summary>
        public IEnumerable<OrderDelta> GetOrderDeltas(Identifiable identifiable)
        {
            return BreathFirst.OutgoingNodes(this, identifiable).OfType<OrderDelta>();
        }

        /// <summary>
        /// Devices below the solution whose DeviceTypeId is one of the plant-configuration device
        /// types; that list is fetched again for each device.
        /// </summary>
        public IEnumerable<Device> GetPlantConfigurations()
        {
            return BreathFirst.OutgoingNodes(this, GetSolution()).OfType<Device>()
                .Where(d => DeviceTypes.PlantConfigurations.GetAll().Contains(d.DeviceTypeId));
        }

        /// <summary>
        /// Looks up the slot one position lower in the same rack: position 3 gives the slot at 2,
        /// while position 0 asks for -1 and gets null unless some slot has that number. A slot
        /// whose source is not a rack raises a plain Exception.
        /// </summary>
        public Slot GetPredecessorSlot(Slot slot)
        {
            var rack = slot.Source as Rack;
            if (null == rack) throw new Exception("No Rack found");

            return GetSlot(rack, slot.SlotPositionInRack - 1);
        }

        /// <summary>
        /// Nearest Project found by walking incoming edges breadth-first; null if there is none.
        /// </summary>
        public Project GetProject(Identifiable identifiable)
        {
            return BreathFirst.IncomingNodes(this, identifiable)
                .OfType<Project>().FirstOrDefault();
        }

        public Project GetProject(IdentifiableAssociation association)
        {
            return BreathFirst.IncomingNodes(this, association.Source)
                .OfType<Project>().FirstOrDefault();
        }

        public IEnumerable<Project> GetProjects(Solution solution)
        {
            return GetNodesFromOutgoingEdges<Project>(solution);
        }

        /// <summary>
        /// The rack is the slot's Source; null if that is not a Rack.
        /// </summary>
        public Rack GetRack(Slot slot)
        {
            return slot.Source as Rack;
        }

        /// <summary>
        /// Direct children whose Type is "Rack" and that are not order-only.
        /// </summary>
        public IEnumerable<Rack> GetRacks(Device device)
        {
            return GetNodesFromOutgoingEdges<Rack>(device)
                .Where(node => node.Type == "Rack"
                    && false == SolutionGraphHelper.IsOrderOnly(node));
        }

        /// <summary>
        /// Among the article's incoming edges, a Slot that still points at a rack is empty and is
        /// skipped.
        /// </summary>
        public Slot GetSlot(Article article)
        {
            return BreathFirst.IncomingEdges(this, article)
				.FirstOrDefault(e => e is Slot && !(e.Target is Rack)) as Slot;
        }

        /// <summary>
        /// First slot in the rack with that position, or null.
        /// </summary>
        public Slot GetSlot(Rack rack, int slotPosition)
        {
            var slot = GetOutgoingEdges(rack, AggregationType.Composite).OfType<Slot>()
                .FirstOrDefault(s => s.SlotPositionInRack == slotPosition);
            if (null == slot) return null;
            return slot;
        }

        /// <summary>
        /// The rack's slots in ascending position order.
        /// </summary>
        public IEnumerable<Slot> GetSlots(Rack rack)
        {
            return GetOutgoingEdges(rack, AggregationType.Composite)
                .OfType<Slot>()
                .OrderBy(e => e.SlotPositionInRack);
        }

        /// <summary>
        /// First node whose Type is "Solution"; Add(Solution) refuses a second one.
        /// </summary>
        public Solution GetSolution()
        {
            return Nodes.FirstOrDefault(n => n.Type == "Solution") as Solution;
        }

        /// <summary>
        /// Checks only the Type of the slot's target, so unlike GetModule it counts an order-only
        /// module as present.
        /// </summary>
        public bool HasModule(Slot slot)
        {
            if (null == slot) throw new ArgumentNullException("slot");
            return "Module" == slot.Target.Type;
        }
        #endregion Calculators

        #region Event handler

        /// <summary>
        /// Attached by the public constructor; the body is empty.
        /// </summary>
        protected void OnPlugged(Node node)
        {

        }
        #endregion

        /// <summary>
        /// Every element must be non-null and already a node, and the device must exist. Existing
        /// links are skipped. An element that fails leaves the edges made for earlier elements in
        /// place.
        /// </summary>
        public void Plug(Device device, params Article[] article)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == article) throw new ArgumentNullException("article");
            if (false == ExistsNode(device)) throw new SolutionGraphException("device does not exist");

            foreach (var item in article)
            {
                if (null == item) throw new SolutionGraphException("elements of article must not be null");
                if (false == ExistsNode(item))
                    throw new SolutionGraphException("article does not exist");

                if (false == ExistsEdge(device, item))
                    AddEdge(SolutionFactory.CreateIdentifiableAssociation(device, item));
            }
            if (null != Plugged)
                Plugged(device);
        }

        /// <summary>
        /// Public form that requires both nodes to be in the graph already.
        /// </summary>
        public void Plug(Device device, Rack rack, int rackPositionInDevice)
        {
            Plug(device, rack, rackPositionInDevice, true);
        }

        /// <summary>
        /// The position is stored on the new edge under "RackPositionInDevice" as an
        /// invariant-culture string, so 12 is written "12" in any culture. If the device already
        /// links the rack, no edge is added and the stored position is left unchanged.
        /// </summary>
        protected void Plug(Device device, Rack rack, int rackPositionInDevice, bool checkNodeExistence)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == rack) throw new ArgumentNullException("rack");

            if (checkNodeExistence)
            {
                if (false == ExistsNode(device)) throw new SolutionGraphException("device does not exist");
                if (false == ExistsNode(rack)) throw new SolutionGraphException("rack does not exist");
            }

            if (false == ExistsEdge(device, rack))
            {
                var association = SolutionFactory.CreateIdentifiableAssociation(device, rack);
                association.Properties.Add("RackPositionInDevice", rackPositionInDevice.ToString(CultureInfo.InvariantCulture));
                AddEdge(association);
            }

            if (null != Plugged)
                Plugged(device);
        }

        /// <summary>
        /// Same rules as the device/article overload, applied to accessories under a module.
        /// </summary>
        public void Plug(Module module, params Accessory[] accessory)
        {
            if (null == module) throw new ArgumentNullException("module");
            if (null == accessory) throw new ArgumentNullException("accessory");
            if (false == ExistsNode(module)) throw new SolutionGraphException("module");
            foreach (var item in accessory)
            {
                if (null == item) throw new SolutionGraphException("elements of accessory must not be null");
                if (false == ExistsNode(item))
                    throw new SolutionGraphException("accessory does not exist");

                if (false == ExistsEdge(module, item))
                    AddEdge(SolutionFactory.CreateIdentifiableAssociation(module, item));
            }
            if (null != Plugged)
                Plugged(module);
        }

        /// <summary>
        /// Same rules for devices under a project; Plugged carries the project.
        /// </summary>
        public void Plug(Project project, params Device[] device)
        {
            if (null == project) throw new ArgumentNullException("project");
            if (null == device) throw new ArgumentNullException("device");
            if (false == ExistsNode(project)) throw new SolutionGraphException("project does not exist");

            foreach (var item in device)
            {
                if (null == item) throw new SolutionGraphException("elements of device must not be null");
                if (false == ExistsNode(item))
                    throw new SolutionGraphException("device does not exist");

                if (false == ExistsEdge(project, item))
                    AddEdge(SolutionFactory.CreateIdentifiableAssociation(project, item));
            }
            if (null != Plugged)
                Plugged(project);
        }

        public void Plug(Rack rack, Slot slot, int slotPositionInRack)
        {
            Plug(rack, slot, slotPositionInRack, true);
        }

        /// <summary>
        /// Puts the slot in its empty state on this rack and sets its position; Plugged is not
        /// raised.
        /// </summary>
        public void Plug(Rack rack, Slot slot, int slotPositionInRack, bool checkNodeExistence)
        {
            if (null == rack)
                throw new ArgumentNullException("rack");
            if (null == slot)
                throw new ArgumentNullException("slot");

            if (checkNodeExistence)
            {
                if (false == ExistsNode(rack))
                    throw new SolutionGraphException("rack does not exist");

                if (false == ExistsEdge(slot))
                    throw new SolutionGraphException("slot doesn not exist");
            }

            // A slot whose Target equals its Source counts as empty throughout this class:
            // GetModule, HasModule, GetSlot(article), Remove and UnPlug all rely on it.
            slot.Source = rack;
            slot.Target = rack;
            slot.SlotPositionInRack = slotPositionInRack;
        }

        /// <summary>
        /// Public form that requires both the slot edge and the article node to exist.
        /// </summary>
        public void Plug(Slot slot, Article article)
        {
            Plug(slot, true, article);
        }

        /// <summary>
        /// Fills the slot by overwriting its Target, so whatever it held before is no longer
        /// referenced by it; Plugged is not raised.
        /// </summary>
        protected void Plug(Slot slot, bool checkNodeExistence, Article article)
        {
            if (null == slot) throw new ArgumentNullException("slot");
            if (null == article) throw new ArgumentNullException("article");

            if (checkNodeExistence && false == ExistsEdge(slot)) throw new SolutionGraphException("slot does not exist");
            if (checkNodeExistence && false == ExistsNode(article)) throw new SolutionGraphException("article does not exist");

            slot.Target = article;
        }

        #region OrderDelta
        /// <summary>
        /// Same rules for order deltas under the solution.
        /// </summary>
        protected void Plug(Solution solution, params OrderDelta[] orderDelta)
        {
            if (null == solution) throw new ArgumentNullException("solution");
            if (null == orderDelta) throw new ArgumentNullException("orderDelta");
            if (false == ExistsNode(solution)) throw new SolutionGraphException("device does not exist");
            foreach (var item in orderDelta)
            {
                if (null == item) throw new SolutionGraphException("elements of OrderDelta must not be null");
                if (false == ExistsNode(item))
                    throw new SolutionGraphException("order article does not exist");

                if (false == ExistsEdge(solution, item))
                    AddEdge(SolutionFactory.CreateIdentifiableAssociation(solution, item));
            }
            if (null != Plugged)
                Plugged(solution);
        }

        /// <summary>
        /// Same rules for order deltas under a device.
        /// </summary>
        protected void Plug(Device device, params OrderDelta[] orderDelta)
        {
            if (null == device) throw new ArgumentNullException("device");
            if (null == orderDelta) throw new ArgumentNullException("orderDelta");
            if (false == ExistsNode(device)) throw new SolutionGraphException("device does not exist");
            foreach (var item in orderDelta)
            {
                if (null == item) throw new SolutionGraphException("elements of OrderDelta must not be null");
                if (false == ExistsNode(item))
                    throw new SolutionGraphException("order article does not exist");

                if (false == ExistsEdge(device, item))
                    AddEdge(SolutionFactory.CreateIdentifiableAssociation(device, item));
            }
            if (null != Plugged)
                Plugged(device);
        }
        #endregion OrderDelta

        /// <summary>
        /// Deletes only this edge; both of its endpoints stay in the graph.
        /// </summary>
        public void Remove(IdentifiableAssociation association)
        {
            RemoveEdges(new[] { association });
        }

        /// <summary>
        /// Cascading removal that throws if the node is not in the graph.
        /// </summary>
        public void Remove(INode node)
        {
            Remove(node, true);
        }

        /// <summary>
        /// The input is copied to a list before the loop, and missing nodes are skipped instead of
        /// throwing. This matters because removing one item can already remove items later in the
        /// list as its descendants.
        /// </summary>
        public void Remove(IEnumerable<Identifiable> identifiables)
        {
            var identList = identifiables.ToList();
            foreach (var item in identList)
            {
                Remove(item, false);
            }
        }

        /// <summary>
        /// Removes the target of each composite edge leaving the project with the base RemoveNode,
        /// not the cascading Remove of this class.
        /// </summary>
        public void RemoveAllDevices(Project project)
        {
            if (null == project)
                throw new ArgumentNullException("project");

            foreach (var edge in GetOutgoingEdges(project, AggregationType.Composite))
            {
                RemoveNode(edge.Target);
            }
        }

        /// <summary>
        /// Same as RemoveAllDevices, applied to the composite children of the solution.
        /// </summary>
        public void RemoveAllProjects(Solution solution)
        {
            if (null == solution)
                throw new ArgumentNullException("solution");

            foreach (var edge in GetOutgoingEdges(solution, AggregationType.Composite))
            {
                RemoveNode(edge.Target);
            }
        }

        /// <summary>
        /// Removes the node and everything reachable below it. Each node first loses its incoming
        /// composite edges, except that a Slot, a Port into a connector and a PhysicalConnection
        /// into a transmission medium are emptied by pointing Target back at Source. Then its
        /// outgoing composite edges and its association edges in both directions are deleted, and
        /// finally the node itself.
        /// </summary>
        public void Remove(INode node, bool throwExceptions)
        {
            if (null == node)
                throw new ArgumentNullException("node");
            if (false == this.ExistsNode(node))
            {
                if (throwExceptions)
                    throw new GraphException("node does not exist");
                else
                    return;
            }

            // The start node is pushed first and the nodes below it on top, so descendants are
            // handled before it.
            var nodeList = BreathFirst.OutgoingNodes(this, node);
            var nodeStack = new Stack<INode>();
            nodeStack.Push(node);
            nodeStack.Push(nodeList);

            var edgeStack = new Stack<IEdge>();
            var networkRoots = new List<INode>();

            while (0 < nodeStack.Count)
            {
                var current = nodeStack.Pop();
                // Networks found below the node are not removed in this loop but collected for the
                // check after it.
                if (current is Cyravex.Business.SelectionTool.Model.Network.Network && current != node)
                {
                    networkRoots.Add(current);
                    continue;
                }
                var incoming = this.GetIncomingEdges(current, AggregationType.Composite);
                edgeStack.Push(incoming);
                while (0 < edgeStack.Count)
                {
                    var edge = edgeStack.Pop();
                    // Emptying instead of deleting keeps the slot edge on its rack, so removing a
                    // module leaves the rack's slots in place; ports and physical connections are
                    // kept the same way.
                    if (edge is Slot)
                        edge.Target = edge.Source;
                    else if (edge is Cyravex.Business.SelectionTool.Model.Network.Port && current is IConnector)
                        edge.Target = edge.Source;
                    else if (edge is Cyravex.Business.SelectionTool.Model.Network.PhysicalConnection &&
                             current is Cyravex.Business.SelectionTool.Model.Network.ITransmissionMedium)
                        edge.Target = edge.Source;
                    else
                        this.RemoveEdges(new IEdge[] { edge });
                }
                // Targets of these edges were pushed onto the stack already, so they are removed
                // as nodes in their own turn.
                var outgoing = this.GetOutgoingEdges(current, AggregationType.Composite);
                edgeStack.Push(outgoing);
                while (0 < edgeStack.Count)
                {
                    var edge = edgeStack.Pop();
                    this.RemoveEdges(new IEdge[] { edge });
                }
                // Union merges both directions, so an edge seen from both sides is removed once.
                var other = this.GetIncomingEdges(current, AggregationType.Association);
                other = other.Union(this.GetOutgoingEdges(current, AggregationType.Association));
                edgeStack.Push(other);
                while (0 < edgeStack.Count)
                {
                    var edge = edgeStack.Pop();
                    this.RemoveEdges(new IEdge[] { edge });
                }
                this.UncheckedRemoveNode(current);
            }
            foreach (var net in networkRoots)
            {
                // A network is removed, with its own subtree, when every incoming composite edge
                // it has left starts at a Solution, which includes having none. A network still
                // owned by something else stays.
                if(this.GetIncomingEdges(net, AggregationType.Composite).All(edge => edge.Source is Solution))
                    this.Remove(net);
            }
        }
        #region Util

        /// <summary>
        /// The article must have a Device above it or this throws. IsOrder is copied only here, at
        /// creation time.
        /// </summary>
        private void SetIsOrderFromParentDevice(Article article)
        {
            Device device = GetDevice(article);
            if (null == device)
            {
                throw new SolutionGraphException("device is null");
            }
            article.IsOrder = device.IsOrder;
        }
        #endregion
        /// <summary>
        /// Detaches each node from its composite parents but keeps it, and its own children, in the
        /// graph. Every element must be non-null and in the graph; elements before a failing one
        /// stay detached.
        /// </summary>
        public void UnPlug(params Identifiable[] identifiables)
        {
            if (null == identifiables)
                throw new ArgumentNullException("identifiables");

            foreach (var item in identifiables)
            {
                if (null == item)
                    throw new SolutionGraphException("element of identifiables was null");
                if (false == ExistsNode(item))
                    throw new SolutionGraphException(String.Format("{0} does not exist", item.Type));

                var incomingEdges = GetIncomingEdges(item, AggregationType.Composite).ToList();
                // Slot edges are collected apart from the others; each is afterwards emptied by
                // pointing it back at its rack instead of being deleted.
                var slotEdges = incomingEdges.Where(e => e is Slot).ToList();
                incomingEdges.Remove(slotEdges);
                RemoveEdges(incomingEdges);

                foreach (var edge in slotEdges)
                {
                    edge.Target = edge.Source;
                }
            }
        }

        #region IUpdateable

        /// <summary>
        /// Accepts any IGraph and has SolutionGraphFactory override this graph's contents from it;
        /// any other object raises ArgumentException.
        /// </summary>
        public void Update(object obj)
        {
            var graph = obj as IGraph;
            if (null == graph)
                throw new ArgumentException("obj is not of type IGraph");

            new SolutionGraphFactory().OverrideGraph(graph, this);
        }

        #endregion
    }
}
