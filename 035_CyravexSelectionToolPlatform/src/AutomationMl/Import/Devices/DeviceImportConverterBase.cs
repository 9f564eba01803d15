/*
 * Turns one AutomationML device into a device in the local solution graph. ConvertDevice creates
 * the device with the factory chosen by device type id, sets the fail-safe or Siplus property when
 * any of its articles is in that group, then hands off to the subclass's AddRackWithItems.
 * Subclasses place articles with CreateArticle and call BuildNetworkInterfacesAndPorts. For each
 * communication interface, that method reuses a matching network interface of the article or
 * builds one with ports, copies address and mask, and, when the node links to a subnet, sets
 * master or slave mode and connects it to the network with that subnet's name. Accessory numbers
 * per module number are looked up once and cached under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Newtonsoft.Json;
using Device = Cyravex.Business.SelectionTool.Model.Device;
using INode = Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract.INode;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    /// <summary>
    /// The constructor fixes DeviceFactory, so one converter instance builds devices of only one
    /// device type; subclasses decide how racks and slots are filled.
    /// </summary>
    internal abstract class DeviceImportConverterBase : ImportConverterBase
    {
        /// <summary>
        /// Cache from a module number to its accessory numbers in ascending order; a number whose
        /// reader is not valid maps to an empty sequence, so the reader is asked only once per
        /// number.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<string>> _availableAccessoriesForMlfb = new Dictionary<string, IEnumerable<string>>();

        /// <summary>
        /// Runs after the base constructor, and the factory is requested with the
        /// LocalSolutionGraph property rather than the parameter.
        /// </summary>
        protected DeviceImportConverterBase(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
            : base(localSolutionGraph, productService, accessoryTypeService, automationProject) => DeviceFactory = deviceFactoryService.GetFactory(deviceTypeId, LocalSolutionGraph);

        protected IDeviceFactory DeviceFactory { get; }

        /// <summary>
        /// For each module, takes the first accessory in sorted order that belongs to articleGroup,
        /// attaches it, and gives it interfaces and ports through the product service; modules with
        /// no such accessory are skipped. selectedDeviceTypeOption appears only in the error text.
        /// </summary>
        protected void AddModulesAccessoryForArticleGroup(KeyValuePair<string, string> selectedDeviceTypeOption, IEnumerable<Module> modules, string articleGroup)
        {
            foreach (var module in modules)
            {
                var accessoryMlfb = GetAvailableAccessories(module.Mlfb).FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a, articleGroup));
                if (accessoryMlfb != null)
                {
                    var accessory = SolutionFactory.CreateAccessory(accessoryMlfb);
                    // A null accessory stops the whole import instead of skipping this module.
                    if (null == accessory)
                        throw new AutomationMlException($"Can not create selected accessory {selectedDeviceTypeOption.Value} for device {module.Mlfb}");
                    ArticleHelper.AddAccessory(LocalSolutionGraph, module, accessory);
                    CreateNetworkInterfaceAndPorts(accessory);
                }
            }
        }

        protected void BuildNetworkInterfacesAndPorts(Device device, IEnumerable<ICommunicationInterface> communicationInterfaces, Article article)
        {
            foreach (var deviceItem in communicationInterfaces)
            {
                // Only the first device-item node of each interface is read, and its attributes
                // give the network type used for lookup, creation and connection.
                var node = TstStructureHelper.GetDeviceItemNodes(deviceItem).FirstOrDefault();
                var networkType = TstStructureHelper.GetNetworkTypeFromNodeAttributes(node);

                var networkInterface = TryGetNetworkInterface(article, deviceItem, networkType);
                // An existing interface of the article is preferred; a new one is built only when
                // none matches.
                networkInterface = networkInterface ?? CreateNetworkInterfaceAndPorts(article, deviceItem, networkType);

                // Null only when nothing matched and the network type was null or empty, since
                // creation needs a type.
                if (null == networkInterface) continue;
                // The same AutomationML id is stored under both properties.
                networkInterface.SetAutomationMlIdProperty(deviceItem.ID);
                networkInterface.SetAutomationMlCommunicationInterfaceIdProperty(deviceItem.ID);
                ConnectInterfacesAndPorts(node, deviceItem, networkInterface, networkType);
            }
        }

        /// <summary>
        /// Address and mask are always copied; running mode and connection are set only when the
        /// node has a subnet type, a link to a subnet endpoint, and that subnet exists in the
        /// project.
        /// </summary>
        private void ConnectInterfacesAndPorts(INode node, ICommunicationInterface communicationInterface, NetworkInterface networkInterface, string networkType)
        {
            SetNetwokInterfaceProperties(node, networkInterface);

            if (string.IsNullOrEmpty(AutomationMlStructureHelper.GetSubnetTypeFromNodeAttributes(node))) return;

            var internalLink = GetInterfaceSubnetLink(node);
            if (internalLink == null) return;
            var subnet = GetSubnet(internalLink);
            if (subnet == null) return;

            SetRunningMode(communicationInterface, networkInterface, networkType);
            SetNetworkInterfaceConnection(networkInterface, subnet.Name, networkType);
        }

        public override void ConvertDevice(IDevice automationDevice, Project tstProject)
        {
            // The fail-safe and Siplus properties are set on the factory after the device is
            // created and before racks and items are added.
            var device = DeviceFactory.CreateDevice(tstProject, automationDevice.Name);
            device.SetAutomationMlIdProperty(automationDevice.ID);

            if (IsFailSafe(automationDevice))
                DevicePropertiesHelper.SetFailsafeProperty(DeviceFactory);

            if (IsSiplus(automationDevice))
                DevicePropertiesHelper.SetSiplusProperty(DeviceFactory);

            AddRackWithItems(automationDevice, device);
        }

        protected abstract void AddRackWithItems(IDevice automationDevice, Device tstDevice);

        protected abstract void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack);

        /// <summary>
        /// This overload places the article at a named slot of the rack and does not check the
        /// result for null.
        /// </summary>
        protected Article CreateArticle(Rack rack, string slotPosition, IDeviceItem deviceItem, string mlfb)
        {
            var article = DeviceFactory.AddArticle(rack, slotPosition, mlfb);
            article.Properties.SetKeyValue("DeviceTag", deviceItem.PlantDesignation);
            article.SetAutomationMlIdProperty(deviceItem.ID);
            return article;
        }

        /// <summary>
        /// Adds an article without a slot position; returns null when the factory cannot add it, so
        /// callers must check.
        /// </summary>
        protected Article CreateArticle(IDeviceItem deviceItem, string mlfb)
        {
            var article = DeviceFactory.AddArticle(mlfb);
            if (null == article) return null;
            article.Properties.SetKeyValue("DeviceTag", deviceItem.PlantDesignation);
            article.SetAutomationMlIdProperty(deviceItem.ID);
            return article;
        }

        /// <summary>
        /// Interface and port names use the label, falling back to the name: a port with label "P1"
        /// is named "P1", one with empty label and name "Port_1" is named "Port_1". Returns null
        /// for an empty network type.
        /// </summary>
        private NetworkInterface CreateNetworkInterfaceAndPorts(Article article, ICommunicationInterface communicationInterface, string networkType)
        {
            if (string.IsNullOrEmpty(networkType)) return null;

            var networkInterface = SolutionFactory.CreateNetworkInterface(!string.IsNullOrEmpty(communicationInterface.Label) ? communicationInterface.Label : communicationInterface.Name, networkType, communicationInterface.PositionNumber, false);

            var tstPorts = new List<Port>();
            foreach (var port in communicationInterface.Elements.OfType<ICommunicationPort>().ToList())
            {
                var portName = !string.IsNullOrEmpty(port.Label) ? port.Label : port.Name;

                // The plug type group depends only on the interface, so every port of one
                // interface gets the same group.
                var plugTypeGroup = GetDefaultPortPlugTypeGroup(networkInterface);

                var tstPort = SolutionFactory.CreatePort(portName, networkInterface, plugTypeGroup, port.PositionNumber);
                tstPorts.Add(tstPort);
            }

            // The interface and all its ports are added to the article in one call after every
            // port is built.
            ArticleHelper.AddNetworkInterfaceAndPorts(LocalSolutionGraph, article, networkInterface, tstPorts);

            return networkInterface;
        }

        /// <summary>
        /// Unlike the private overload, this builds interfaces from the product service for the
        /// article rather than from AutomationML elements.
        /// </summary>
        protected void CreateNetworkInterfaceAndPorts(Article article)
        {
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, LocalSolutionGraph, ProductService);
        }

        protected IEnumerable<string> GetAvailableAccessories(string mlfb)
        {
            // The lock keeps concurrent callers from adding the same key twice, which would make
            // Dictionary.Add throw. The stored sequence is a deferred OrderBy, so the sort runs
            // again on each enumeration.
            lock (_availableAccessoriesForMlfb)
            {
                // ReSharper disable once InvertIf
                if (_availableAccessoriesForMlfb.ContainsKey(mlfb))
                {
                    return _availableAccessoriesForMlfb[mlfb];
                }

                var acTypeReader = AccessoryTypeService.GetAccessoryTypeReader(mlfb);
                if (acTypeReader.IsValid)
                {
                    _availableAccessoriesForMlfb.Add(mlfb, acTypeReader.GetArticles().Select(acc => acc.Mlfb).OrderBy(accessoryMlfb => accessoryMlfb));
                }
                else
                {
                    _availableAccessoriesForMlfb.Add(mlfb, Enumerable.Empty<string>());
                }

                return _availableAccessoriesForMlfb[mlfb];
            }
        }

        /// <summary>
        /// "Ethernet" and "Profibus" map to their plug type groups; any other network type yields
        /// null.
        /// </summary>
        private static string GetDefaultPortPlugTypeGroup(NetworkInterface networkInterface)
        {
            string plugTypeGroup = null;
            if ("Ethernet" == networkInterface.NetworkType)
                plugTypeGroup = "PlugType_IE_RJ45";
            if ("Profibus" == networkInterface.NetworkType)
                plugTypeGroup = "PlugType_PB_RS485";
            return plugTypeGroup;
        }

        /// <summary>
        /// Searches articleGroup first and fallbackArticleGroup only when that finds nothing;
        /// returns null when neither matches. The sequence is made a list so the two searches do
        /// not re-run the deferred sort.
        /// </summary>
        protected string GetFirstAccessory(string mlfb, string articleGroup, string fallbackArticleGroup)
        {
            var availableAccessories = GetAvailableAccessories(mlfb);
            var availableAccessoryList = availableAccessories as IList<string> ?? availableAccessories.ToList();
            var accessoryMlfb = availableAccessoryList.FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc, articleGroup)) ??
                                availableAccessoryList.FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc, fallbackArticleGroup));
            return accessoryMlfb;
        }

        /// <summary>
        /// The first internal link from this node whose target type is a subnet endpoint wins.
        /// </summary>
        private IInternalLink GetInterfaceSubnetLink(INode node)
        {
            string nodeId = node.ID;
            return AutomationProjectInternalLinks
                .FirstOrDefault(l => l.SourceId == nodeId && l.TargetType == "LogicalEndPoint_Subnet");
        }

        private static IIoSystem GetIoSystem(ICommunicationInterface communicationInterface)
        {
            return communicationInterface.Elements.OfType<IIoSystem>().FirstOrDefault();
        }

        /// <summary>
        /// An "Ethernet" request also returns "Profinet" interfaces, Ethernet ones first; any other
        /// type, including null, gives an empty list.
        /// </summary>
        private IEnumerable<NetworkInterface> GetNetworkInterfaces(Article article, string networkType)
        {
            var networkInterfaces = new List<NetworkInterface>();

            switch (networkType)
            {
                case "Ethernet":
                    {
                        networkInterfaces.AddRange(NetworkHelper.GetNetworkInterfaces(LocalSolutionGraph, article, new List<string> { "Ethernet" }));
                        networkInterfaces.AddRange(NetworkHelper.GetNetworkInterfaces(LocalSolutionGraph, article, new List<string> { "Profinet" }));
                        break;
                    }
                case "Profibus":
                    {
                        networkInterfaces.AddRange(NetworkHelper.GetNetworkInterfaces(LocalSolutionGraph, article, new List<string> { "Profibus" }));
                        break;
                    }
                case "AsInterface":
                    {
                        networkInterfaces.AddRange(NetworkHelper.GetNetworkInterfaces(LocalSolutionGraph, article, new List<string> { "AsInterface" }));
                        break;
                    }
            }

            return networkInterfaces;
        }

        protected int GetRackCount(Device device)
        {
            return DeviceHelper.GetRacks(LocalSolutionGraph, device).Count();
        }

        private ISubnet GetSubnet(IInternalLink internalLink)
        {
            return AutomationMlStructureHelper.GetSubnets(AutomationProject).FirstOrDefault(s => s.ID == internalLink.TargetId);
        }

        /// <summary>
        /// True when any article found on the device belongs to the "Failsafe" group.
        /// </summary>
        protected bool IsFailSafe(IDevice automationDevice)
        {
            return AutomationMlStructureHelper.GetDeviceItemArticles(ProductService, automationDevice).Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Failsafe"));
        }

        protected bool IsSiplus(IDevice automationDevice)
        {
            return AutomationMlStructureHelper.GetDeviceItemArticles(ProductService, automationDevice).Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Siplus"));
        }

        private static void SetNetwokInterfaceProperties(INode interfaceNode, NetworkInterface networkInterface)
        {
            var networkAddress = TstStructureHelper.GetNetworkAddress(interfaceNode.NetworkAddress, interfaceNode.Type);
            networkInterface.Address = networkAddress;
            networkInterface.SubnetMask = interfaceNode.SubnetMask;
        }

        private void SetNetworkInterfaceConnection(NetworkInterface networkInterface, string subnet, string networkType)
        {
            // Connects only when a network of this type whose name equals the subnet name already
            // exists in the local graph; otherwise the interface stays unconnected.
            var network = NetworkHelper.GetNetworks(LocalSolutionGraph, networkType).FirstOrDefault(net => net.Name == subnet);
            if (null != network) NetworkHelper.Connect(LocalSolutionGraph, networkInterface, network);
        }

        private static void SetRunningMode(ICommunicationInterface communicationInterface, NetworkInterface networkInterface, string networkType)
        {
            //  Set running mode depending on IoSystem element existence
            var ioSystem = GetIoSystem(communicationInterface);
            if (ioSystem != null)
            {
                // The IO system id is recorded only on master interfaces.
                networkInterface.Properties.SetKeyValue("AutomationMlIoSystemId", ioSystem.ID);
                networkInterface.RunningMode = RunningModes.GetMaster(networkType);
            }
            else
            {
                networkInterface.RunningMode = RunningModes.GetSlave(networkType);
            }
        }

        /// <summary>
        /// With a label, an interface of the type must match it by name. Without one, the first
        /// interface found is reused, and for Ethernet that is an Ethernet one before any Profinet
        /// one.
        /// </summary>
        private NetworkInterface TryGetNetworkInterface(Article article, ICommunicationInterface communicationInterface, string networkType)
        {
            var name = communicationInterface.Label;
            return !string.IsNullOrEmpty(name)
                ? GetNetworkInterfaces(article, networkType).FirstOrDefault(ni => ni.Name == name)
                : GetNetworkInterfaces(article, networkType).FirstOrDefault();
        }

        /// <summary>
        /// Uses the first HeadModule or CPU item and leaves the name unchanged when there is none;
        /// an item named "Item_1" of type "TypeA" gives "Item_1[TypeA]".
        /// </summary>
        protected static void TrySetDeviceName(IDevice automationDevice, Device tstDevice)
        {
            var deviceItem = automationDevice.GetDeviceItems().FirstOrDefault(item => item.DeviceItemType != null && (item.DeviceItemType == "HeadModule" || item.DeviceItemType == "CPU"));

            if (null == deviceItem) return;

            tstDevice.Name = $"{deviceItem.Name}[{deviceItem.TypeName}]";
        }

        /// <summary>
        /// Exact match on "CPU"; a null or empty type is false.
        /// </summary>
        protected static bool IsCpuDeviceItem(IDeviceItem deviceItem)
        {
            return !string.IsNullOrEmpty(deviceItem.DeviceItemType) && deviceItem.DeviceItemType == "CPU";
        }

        /// <summary>
        /// False for a null item; otherwise the item's article number decides through the product
        /// helper.
        /// </summary>
        protected bool IsImCpuDeviceItem(IDeviceItem cpuDeviceItem)
        {
            if (cpuDeviceItem == null) return false;
            var mlfb = TstStructureHelper.GetArticleMlfb(cpuDeviceItem);
            return Cyravex.Business.SelectionTool.Specific.IoSystems.Pro.Helper.IsImWitchCpu(ProductService, mlfb);
        }
    }
}
