/*
 * Converts a device from the selection-tool solution graph into AutomationML device items: racks,
 * the modules in their visible slots, each module's network interfaces with nodes, IO systems and
 * ports, and optionally its accessories. GetDeviceItems starts the chain. GetRackDeviceItems
 * builds one item per rack, GetRackWithModules fills each rack with module items from
 * CreateRackModuleItems, and CreateModuleItem adds communication interfaces through
 * AddModuleIoSystem. Derived classes can override the virtual steps and the FilterAccessories
 * hook. Node, IO system and port IDs are written back onto the graph objects as properties, and
 * PROFIBUS master systems draw their numbers from a counter passed in through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Graph;

using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Cyravex.Units;

using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export
{
    // ReSharper disable once InconsistentNaming
    internal abstract class ExportConverterBase : IExportConverter
    {
        /// <summary>
        /// Each DP master system created by this converter reads this counter and then advances it,
        /// so numbering runs on across every device converted with the same counter instance.
        /// </summary>
        private readonly ProfibusSystemCounter _profibusSystemCounter;

        protected ExportConverterBase(
            ISolutionGraph solutionGraph,
            IProductService productService,
            ProfibusSystemCounter profibusSystemCounter)
        {
            _profibusSystemCounter = profibusSystemCounter;
            SolutionGraph = solutionGraph;
            ProductService = productService;
        }

        protected IProductService ProductService { get; }

        protected ISolutionGraph SolutionGraph { get; }

        /// <summary>
        /// Accessories of a module are numbered from here upward: the first gets position 1, the
        /// second 2, and so on.
        /// </summary>
        private const int AccessoryStartPositionNumber = 1;

        /// <summary>
        /// Keeps the module's existing internal elements and appends its accessory items after
        /// them. The array is rebuilt because InternalElement is an array; nothing changes when
        /// exportAccessories is false.
        /// </summary>
        protected void AddAccessories(Device device, Article article, DeviceItem moduleItem, bool exportAccessories)
        {
            if (!exportAccessories) { return; }
            var internalElements = moduleItem.InternalElement.ToList();
            internalElements.AddRange(GetAccessories(device, article));
            moduleItem.InternalElement = internalElements.ToArray();
        }

        /// <summary>
        /// Builds one communication interface per network interface, holding a node, an optional IO
        /// system and the ports, in that order. The interfaces are appended to moduleItem.Elements
        /// and the result is assigned to InternalElement.
        /// </summary>
        protected void AddModuleIoSystem(Device device, DeviceItem moduleItem, IEnumerable<NetworkInterface> networkInterfaces)
        {
            var interfaceElements = new List<AutomationMlModelBase>(moduleItem.Elements);
            foreach (var networkInterface in networkInterfaces)
            {
                var communicationInterface = AutomationMlFactory.CreateCommunicationInterface(networkInterface);
                AutomationMlAttributesHelper.AddCommunicationPropertyValues(communicationInterface, networkInterface);

                // Depends only on the device, so it gives the same result for every interface in
                // this loop.
                var isHeadModule = IoControllerHelper.IsDeviceIoController(SolutionGraph, ProductService, device);
                var isMaster = IsNetworkInterfaceMaster(networkInterface);
                var isConnected = IsNetworkInterfaceConnected(networkInterface);

                // Only interfaces that are neither on an IO controller device nor in Master
                // running mode get a logical endpoint, for example a slave interface on a
                // non-controller device.
                if (!isHeadModule && !isMaster) { CreateCommunicationInterfaceLogicalEndpoint(communicationInterface); }

                var communicationInterfaceElements = communicationInterface.Elements.ToList();
                AddNode(moduleItem, communicationInterfaceElements, networkInterface);

                // A connected interface on an IO controller device gets a PROFINET IO system
                // whatever its network type. A connected Profibus master gets a DP master system.
                // Unconnected interfaces get neither.
                if (isHeadModule && isConnected) { AddProfinetIoSystem(communicationInterfaceElements, networkInterface); }
                if ((isMaster && networkInterface.NetworkType == "Profibus") && isConnected) { AddProfibusIoSystem(communicationInterfaceElements, networkInterface); }
                AddPorts(communicationInterfaceElements, networkInterface);

                communicationInterface.InternalElement = communicationInterfaceElements.ToArray();
                interfaceElements.Add(communicationInterface);
            }

            moduleItem.InternalElement = interfaceElements.ToArray();
        }

        /// <summary>
        /// Adds a node for the interface and records its ID on the interface under
        /// "AutomationMlNodeId".
        /// </summary>
        protected void AddNode(IDeviceItem deviceItem, ICollection<AutomationMlModelBase> interfaceElements, NetworkInterface networkInterface)
        {
            var ipAddress = networkInterface.Address;
            // AS-Interface nodes take an address derived from the device item's MLFB. This can be
            // null when the item has no MLFB.
            if (networkInterface.NetworkType == "AsInterface") { ipAddress = GetAsiNetworkAddress(deviceItem, networkInterface); }
            var node = AutomationMlFactory.CreateNode(networkInterface.Name, networkInterface.NetworkType, ipAddress, networkInterface.SubnetMask);
            networkInterface.SetProperty("AutomationMlNodeId", node.ID);
            interfaceElements.Add(node);
        }

        /// <summary>
        /// Only connectors below the interface that are associated with a Port on an Ethernet or
        /// Profinet interface produce port elements. Each port's ID is stored back on the Port
        /// through SetAutomationMlPortIdProperty.
        /// </summary>
        protected void AddPorts(ICollection<AutomationMlModelBase> communicationInterfaceElements, NetworkInterface networkInterface)
        {
            var connectors = SolutionGraph.GetChildren<Identifiable>(networkInterface).OfType<IConnector>();
            foreach (var connector in connectors)
            {
                var port = GetPort(connector);
                if (null == port) { continue; }

                if (port.NetworkInterface.NetworkType != "Ethernet" && port.NetworkInterface.NetworkType != "Profinet") { continue; }

                var communicationPort = AutomationMlFactory.CreatePort(port);
                communicationInterfaceElements.Add(communicationPort);
                AutomationMlStructureHelper.SetAutomationMlPortIdProperty(port, communicationPort.ID);
            }
        }

        /// <summary>
        /// The new DP master system takes the next counter value, and its ID is recorded on the
        /// interface under "AutomationMlIoSystemId".
        /// </summary>
        protected void AddProfibusIoSystem(ICollection<AutomationMlModelBase> interfaceElements, NetworkInterface networkInterface)
        {
            var dpMasterSystem = AutomationMlFactory.CreateIoSystem("DP-Mastersystem");
            SetProfibusNumber(dpMasterSystem);
            interfaceElements.Add(dpMasterSystem);

            networkInterface.SetProperty("AutomationMlIoSystemId", dpMasterSystem.ID);
        }

        private void SetProfibusNumber(global::Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.IoSystem dpMasterSystem)
        {
            // Reads the value before incrementing it: if the counter holds 3, this system is
            // numbered 3 and the next one 4.
            dpMasterSystem.Number = _profibusSystemCounter.Get();
            _profibusSystemCounter.Increment();
        }

        protected static void AddProfinetIoSystem(ICollection<AutomationMlModelBase> interfaceElements, NetworkInterface networkInterface)
        {
            if (interfaceElements == null) { throw new ArgumentNullException(nameof(interfaceElements)); }

            var profinetSystem = AutomationMlFactory.CreateIoSystem("PROFINET IO-System");
            // Every PROFINET IO system gets the fixed number 100, unlike DP master systems, which
            // are counted.
            profinetSystem.Number = 100;
            interfaceElements.Add(profinetSystem);

            networkInterface.SetProperty("AutomationMlIoSystemId", profinetSystem.ID);
        }

        /// <summary>
        /// GetRackWithModules calls this after AddRackPropertyValues, so a value found here
        /// replaces whatever type identifier was set there.
        /// </summary>
        protected void ChangeRackTypeIdentifier(Device device, DeviceItem rackItem)
        {
            var deviceId = device.DeviceTypeId;
            var typeIdentifier = ProductService.GetArticlePropertyValue(deviceId, "AmlRackTypeIdentifier");
            // If the device type has no "AmlRackTypeIdentifier" property, the rack keeps its
            // current identifier.
            if (typeIdentifier.IsNull) { return; }

            rackItem.TypeIdentifier = typeIdentifier.AsString();
        }

        protected static void CreateCommunicationInterfaceLogicalEndpoint(CommunicationInterface communicationInterface)
        {
            var logicalEndpoint = AutomationMlFactory.CreateLogicalEndpoint("LogicalEndPoint_Interface");
            // Replaces any existing external interfaces with this single logical endpoint.
            communicationInterface.ExternalInterface = new InterfaceClassType[] { logicalEndpoint };
        }

        public virtual Model.AutomationMl.Device CreateDevice(Device device)
        {
            // A null device is reported as an AutomationMlException rather than an
            // ArgumentNullException.
            if (null == device) { throw new AutomationMlException("Device is not set."); }

            var deviceItem = AutomationMlFactory.CreateDevice(device);
            AutomationMlAttributesHelper.AddDevicePropertyValues(deviceItem, device.DeviceTypeId);
            return deviceItem;
        }

        /// <summary>
        /// Head-module attributes are added only for articles that AutomationMlStructureHelper
        /// treats as head modules. Only interfaces passing the GetNetworkInterfaces filter get
        /// communication interfaces.
        /// </summary>
        protected virtual DeviceItem CreateModuleItem(Device device, Article module)
        {
            var moduleItem = AutomationMlFactory.CreateDeviceItem(module.Name);
            AutomationMlAttributesHelper.AddModulePropertyValues(SolutionGraph, ProductService, moduleItem, module);
            if (AutomationMlStructureHelper.IsHeadModule(ProductService, module)) {
                AutomationMlAttributesHelper.AddHeadModulePropertyValues(ProductService, device, moduleItem, module); }
            var networkInterfaces = GetNetworkInterfaces(module).ToList();
            AddModuleIoSystem(device, moduleItem, networkInterfaces);

            return moduleItem;
        }

        protected virtual IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
        {
            if (null == rack) { return Enumerable.Empty<DeviceItem>(); }

            // Hidden slots are ignored and empty slots are skipped, so a rack can yield fewer
            // module items than it has slots.
            var slots = RackHelper.GetSlots(SolutionGraph, rack).Where(s => s.Visible);
            var moduleItems = new List<DeviceItem>();
            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(SolutionGraph, slot);
                if (null == module) { continue; }

                var moduleItem = CreateModuleItem(device, module);
                AddAccessories(device, module, moduleItem, exportAccessories);
                moduleItems.Add(moduleItem);
            }

            return moduleItems;
        }

        /// <summary>
        /// Hook for derived classes. By default every accessory is exported.
        /// </summary>
        protected virtual IEnumerable<Article> FilterAccessories(IEnumerable<Article> accessories) { return accessories; }

        protected IEnumerable<DeviceItem> GetAccessories(Device device, Article article)
        {
            var accessories = ModuleHelper.GetAccessories(SolutionGraph, article);
            var filteredAccessories = FilterAccessories(accessories);

            var accessoryItems = new List<DeviceItem>();

            // Positions follow the filtered sequence, so they stay contiguous even after
            // FilterAccessories removes items: three kept accessories get positions 1, 2 and 3.
            var positionCounter = AccessoryStartPositionNumber;
            foreach (var accessory in filteredAccessories)
            {
                accessoryItems.Add(GetAccessoryDeviceItem(accessory, positionCounter));

                positionCounter++;
            }

            return accessoryItems;
        }

        private DeviceItem GetAccessoryDeviceItem(Article accessory, int position)
        {
            var accessoryItem = AutomationMlFactory.CreateDeviceItem(accessory.Name);
            AutomationMlAttributesHelper.AddAccessoryPropertyValues(SolutionGraph, ProductService, accessoryItem, accessory, position);

            return accessoryItem;
        }

        /// <summary>
        /// AS-i masters keep the interface's own address. Slaves get an address computed from their
        /// MLFB and that address. Null is returned when no MLFB is found.
        /// </summary>
        private string GetAsiNetworkAddress(IDeviceItem deviceItem, NetworkInterface networkInterface)
        {
            var ipAddress = networkInterface.Address;

            var mlfb = TstStructureHelper.GetArticleMlfb(deviceItem);
            if (string.IsNullOrEmpty(mlfb)) { return null; }
            if (ProductService.IsMemberOfArticleGroup(mlfb, "AsiMaster")) { return ipAddress; }

            return AutomationMlStructureHelper.GetAsiSlaveNetworkAddress(mlfb, ipAddress);
        }

        public IEnumerable<DeviceItem> GetDeviceItems(Device device, bool exportAccessories) { return GetRackDeviceItems(device, exportAccessories); }

        /// <summary>
        /// Keeps only Profinet, Ethernet, Profibus and AsInterface interfaces that are not virtual.
        /// ToList runs the type filter once, and the IsVirtual filter is applied lazily over that
        /// list.
        /// </summary>
        protected IEnumerable<NetworkInterface> GetNetworkInterfaces(Identifiable article)
        {
            return SolutionGraph.GetChildren<NetworkInterface>(article)
                .Where(ni => ni.NetworkType == "Profinet" ||
                             ni.NetworkType == "Ethernet" ||
                             ni.NetworkType == "Profibus" ||
                             ni.NetworkType == "AsInterface")
                .ToList()
                .Where(fi => !fi.IsVirtual);
        }

        protected Port GetPort(IConnector connector)
        {
            // Scans every association in the graph for one targeting this connector that is itself
            // a Port. It returns the first such match, or null if there is none.
            return SolutionGraph.GetIdentifiableAssociations()
                .Where(assoc => assoc.Target.Id == connector.Id)
                .OfType<Port>()
                .FirstOrDefault();
        }

        protected virtual IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
        {
            // Racks are numbered from 0 in the order DeviceHelper returns them. That number is
            // passed on to AddRackPropertyValues.
            var racks = DeviceHelper.GetArticles<Rack>(SolutionGraph, device).ToList();

            var rackItems = new List<DeviceItem>();
            var rackCount = racks.Count;
            for (var rackNumber = 0; rackNumber < rackCount; rackNumber++)
            {
                var rack = GetRackWithModules(device, racks[rackNumber], rackNumber, exportAccessories);
                rackItems.Add(rack);
            }

            return rackItems;
        }

        protected virtual DeviceItem GetRackWithModules(Device device, Rack rack, int rackNumber, bool exportAccessories)
        {
            var rackItem = AutomationMlFactory.CreateDeviceItem(rack.Name);

            AutomationMlAttributesHelper.AddRackPropertyValues(ProductService, rack, rackNumber, rackItem);
            ChangeRackTypeIdentifier(device, rackItem);

            var moduleItems = CreateRackModuleItems(device, rack, exportAccessories);
            rackItem.InternalElement = moduleItems.ToArray();

            return rackItem;
        }

        protected bool IsNetworkInterfaceConnected(NetworkInterface networkInterface)
        {
            // An interface counts as connected if any of the four connection kinds references it.
            // Profinet connections match at either end, Profibus connections only at the source,
            // and Ethernet and AS-i connections through their NetworkInterface.
            var ethernetConnection = TstStructureHelper.GetEthernetConnections(SolutionGraph).Any(conn => conn.NetworkInterface.Id == networkInterface.Id);
            var profinetConnection = TstStructureHelper.GetProfinetConnections(SolutionGraph).Any(conn => conn.Source.Id == networkInterface.Id || conn.Target.Id == networkInterface.Id);
            var profibusConnection = TstStructureHelper.GetProfibusConnections(SolutionGraph).Any(conn => conn.Source.Id == networkInterface.Id);
            var asiConnection = TstStructureHelper.GetAsiConnections(SolutionGraph).Any(conn => conn.NetworkInterface.Id == networkInterface.Id);

            return ethernetConnection || profinetConnection || profibusConnection || asiConnection;
        }

        protected static bool IsNetworkInterfaceMaster(NetworkInterface networkInterface) { return networkInterface.RunningMode == "Master"; }

        /// <summary>
        /// Builds a stand-alone communication interface from the module's first network interface,
        /// with explicit type name and position number. Returns null when the module has no
        /// interface or the factory returns none. Unlike AddModuleIoSystem, it adds no PROFINET IO
        /// system and no logical endpoint. The interface itself is passed to AddNode as the device
        /// item for the AS-i address lookup.
        /// </summary>
        protected Model.AutomationMl.CommunicationInterface CreateCommunicationInterfaceItem(Module module, int dpPositionNumber, string typeName)
        {
            var networkInterface = ArticleHelper.GetNetworkInterfaces(SolutionGraph, module).FirstOrDefault();
            if (null == networkInterface) { return null; }

            var communicationInterface = AutomationMlFactory.CreateCommunicationInterface(networkInterface);
            if (null == communicationInterface) { return null; }

            SetMissingProperties(communicationInterface, module, dpPositionNumber, typeName);
            var isMaster = IsNetworkInterfaceMaster(networkInterface);
            var isConnected = IsNetworkInterfaceConnected(networkInterface);

            var communicationInterfaceElements = communicationInterface.Elements.ToList();
            AddNode(communicationInterface, communicationInterfaceElements, networkInterface);

            if ((isMaster && networkInterface.NetworkType == "Profibus") && isConnected) { AddProfibusIoSystem(communicationInterfaceElements, networkInterface); }
            AddPorts(communicationInterfaceElements, networkInterface);

            communicationInterface.InternalElement = communicationInterfaceElements.ToArray();

            return communicationInterface;
        }

        private void SetMissingProperties(ICommunicationInterface communicationInterface, Module module, int dpPositionNumber, string typeName)
        {
            communicationInterface.TypeName = typeName;
            // The type identifier is "OrderNumber:" followed by the order number taken from the
            // module's MLFB.
            communicationInterface.TypeIdentifier = string.Format("{0}{1}", "OrderNumber:", AutomationMlStructureHelper.GetOrderNumber(module.Mlfb));
            // Clears the label and marks the interface as not built in, whatever the factory set.
            communicationInterface.Label = null;
            communicationInterface.PositionNumber = dpPositionNumber;
            communicationInterface.BuiltIn = false;
        }

        /// <summary>
        /// Does nothing when there is no CPU item. Union drops duplicates, so adding a module item
        /// that is already an element leaves a single copy.
        /// </summary>
        protected void AddElementToCpu(DeviceItem cpu, DeviceItem moduleItem)
        {
            if (null == cpu) { return; }

            var elements = cpu.Elements;
            elements = elements.Union(moduleItem.Yield());
            cpu.InternalElement = elements.ToArray();
        }
    }
}
