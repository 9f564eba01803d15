using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    /// <summary>
    /// Converter for ET200SP device structures to AutomationML structures.
    /// </summary>
    class Et200SpExportConverter : ExportConverterBase
    {
        /// <summary>
        /// The name of the first interface.
        /// </summary>
        private const string FirstProfinetInterfaceName = "X1";

        /// <summary>
        /// The position number for the DP interface.
        /// </summary>
        private const int DpPositionNumber = 0X8100;

        /// <summary>
        /// The solution graph.
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;

        /// <summary>
        /// Instantiates a new Et200SpExportConverter.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The ProductService.</param>
        /// <param name="profibusSystemCounter">The profibus system counter.</param>
        public Et200SpExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
            : base(solutionGraph, productService, profibusSystemCounter)
        {
            _solutionGraph = solutionGraph;
        }

        /// <inheritdoc/>
        public override Device CreateDevice(Cyravex.Business.SelectionTool.Model.Device device)
        {
            // A null device is rejected before any AutomationML element is created.
            if (null == device)
            {
                throw new AutomationMlException("Device is not set.");
            }

            var automationDevice = AutomationMlFactory.CreateDevice(device);

            AutomationMlAttributesHelper.AddDevicePropertyValues(automationDevice, device.DeviceTypeId);

            // The type identifier is replaced only when at least one module of the device belongs
            // to the open controller group.
            if (HasOpenController(device))
                ChangeDeviceTypeIdentifierForOpenController(automationDevice, device);

            return automationDevice;
        }

        private void ChangeDeviceTypeIdentifierForOpenController(Device automationDevice, Cyravex.Business.SelectionTool.Model.Device tstDevice)
        {
            // LastOrDefault means that if several mappings share the key, the last one wins. No
            // mapping leaves the identifier unchanged.
            var newTypeId = AutomationMlMappings.DeviceTypes.LastOrDefault(p => p.Key.Equals(tstDevice.DeviceTypeId)).Value;
            if (string.IsNullOrEmpty(newTypeId)) return;
            // For a mapped value "X" this yields "System:Device.X".
            var newDeviceTypeIdentifier = $"{"System:Device."}{newTypeId}";
            automationDevice.TypeIdentifier = newDeviceTypeIdentifier;

        }

        private void AddBusAdapter(Article article, CommunicationInterface communicationInterface)
        {
            // Copied to a list so ports and the adapter can be appended, then written back as a
            // new array.
            var internalElements = communicationInterface.Elements.ToList();

            var articleBusAdapter = GetBusAdapterAccessory(article);

            // Without a bus adapter accessory on the article, a default adapter article is created
            // so the interface always gets one.
            if (null == articleBusAdapter)
            {
                // No BusAdapter found, use standard BusAdapter "6ES7193-6AR00-0AA0"
                // Create device item for BusAdapter
                var defaultBusAdapter = SolutionFactory.CreateArticle("6ES7193-6AR00-0AA0");
                var busAdapterDeviceItem = AutomationMlFactory.CreateDeviceItem(defaultBusAdapter.Name);
                var busAdapterInterface = _solutionGraph.GetNetworkInterfaces(defaultBusAdapter).FirstOrDefault();

                // Add attributes to device item.
                AutomationMlAttributesHelper.AddBusAdapterPropertyValues(SolutionGraph, ProductService, busAdapterDeviceItem, defaultBusAdapter);

                // Add interfaces to device item.
                if (null != busAdapterInterface)
                {
                    // Ports come from the adapter's first network interface and are added before
                    // the adapter item itself; an adapter without interfaces contributes no ports.
                    AddPorts(internalElements, busAdapterInterface);
                }

                // Add device items to end of internal element list.
                internalElements.Add(busAdapterDeviceItem);
            }
            else
            {
                var busAdapterDeviceItem = AutomationMlFactory.CreateDeviceItem(articleBusAdapter.Name);

                var busAdapterInterface = _solutionGraph.GetNetworkInterfaces(articleBusAdapter).FirstOrDefault();

                // Add attributes to device item.
                AutomationMlAttributesHelper.AddBusAdapterPropertyValues(SolutionGraph, ProductService, busAdapterDeviceItem, articleBusAdapter);

                // Add interfaces to device item.
                if (null != busAdapterInterface)
                {
                    AddPorts(internalElements, busAdapterInterface);
                }

                // Add device items to end of internal element list.
                internalElements.Add(busAdapterDeviceItem);
            }

            communicationInterface.InternalElement = internalElements.ToArray();
        }


        /// <summary>
        /// Creates the TST IO-Systems modules and IO-Systems submodules.
        /// </summary>
        /// <param name="device">The device to create the AutomationML elements for.</param>
        /// <param name="rack">The rack.</param>
        /// <param name="exportAccessories">flag whether is should export AccessoryArticles</param>
        /// <returns>The generated TST modules and submodules as IDeviceItems.</returns>
        protected override IEnumerable<DeviceItem> CreateRackModuleItems(Cyravex.Business.SelectionTool.Model.Device device, Rack rack, bool exportAccessories)
        {
            // Hidden slots and slots without a module produce no items.
            var visibleSlots = _solutionGraph.GetSlots(rack).Where(s => s.Visible);

            var result = new List<DeviceItem>();

            DeviceItem lastCpuItem = null;

            foreach (var slot in visibleSlots)
            {
                var module = _solutionGraph.GetModule(slot);

                if (null == module)
                {
                    continue;
                }

                // Open controllers skip the accessory export and DP handling; they are always
                // placed at position 0 and named by their encoded order number.
                if (IsOpenController(module))
                {
                    var openControllerItem = CreateModuleItem(device, module);
                    openControllerItem.Name = AutomationMlAttributesHelper.GetEncodingModuleName(ProductService, module.Mlfb);
                    openControllerItem.PositionNumber = 0;
                    HandleCommunicationInterfaceBusAdapter(module, openControllerItem); // add Bus-Adapter
                    result.Add(openControllerItem);
                }
                else
                {
                    var isDpMasterInterface = ProductService.IsMemberOfArticleGroup(module.Mlfb, "DpMasterInterface");

                    // DP master interfaces are built as communication interfaces at the fixed
                    // position 0x8100 (33024) rather than as ordinary modules.
                    var moduleItem = isDpMasterInterface
                        ? CreateCommunicationInterfaceItem(module, DpPositionNumber, "CM DP Master/Slave")
                        : CreateModuleItem(device, module);

                    AddAccessories(device, module, moduleItem, exportAccessories);

                    // Only interface and CPU modules get a bus adapter on their communication
                    // interface.
                    if (IsHeadModule(module))
                    {
                        HandleCommunicationInterfaceBusAdapter(module, moduleItem); // add Bus-Adapter
                    }

                    if (!isDpMasterInterface)
                    {
                        result.Add(moduleItem);
                    }
                    else
                    {
                        // A DP master interface is never a top-level rack item; it is nested under
                        // the most recent CPU seen earlier in slot order. Slot order therefore
                        // matters: a DP master interface placed before any CPU receives a null CPU
                        // item.
                        AddElementToCpu(lastCpuItem, moduleItem);
                    }
                    // set last CPU to add modules to
                    if (AutomationMlStructureHelper.IsCpuModule(ProductService, module))
                    {
                        // Updated after the DP check, so a module is only attached to a CPU from
                        // an earlier slot, never to itself.
                        lastCpuItem = moduleItem;
                    }
                }
            }

            return result;
        }

        private bool HasOpenController(Cyravex.Business.SelectionTool.Model.Device device)
        {
            var hasOc = SolutionGraph.GetModules(device, false).Any(IsOpenController);

            return hasOc;
        }

        private bool IsOpenController(Module module)
        {
            return ProductService.IsMemberOfArticleGroup(module.Mlfb, "OpenController");
        }

        /// <summary>
        /// Filters the accessories.
        /// </summary>
        /// <param name="accessories">The articles.</param>
        /// <returns>The filtered articles.</returns>
        protected override IEnumerable<Article> FilterAccessories(IEnumerable<Article> accessories)
        {
            // filter bus adapter accessories
            return accessories.Where(acc => !ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BusAdapter"));
        }

        private Accessory GetBusAdapterAccessory(Article article)
        {
            // The first accessory in the bus adapter group is used; others are ignored.
            return ModuleHelper.GetAccessories(_solutionGraph, article).FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BusAdapter"));
        }

        /// <summary>
        /// Gets the rack.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="rack">the rack to get</param>
        /// <param name="rackNumber">the racknumber</param>
        /// <param name="exportAccessories">flag whether is should export AccessoryArticles</param>
        /// <returns>The IDeviceItem containing the TST rack.</returns>
        protected override DeviceItem GetRackWithModules(Cyravex.Business.SelectionTool.Model.Device device, Rack rack, int rackNumber, bool exportAccessories)
        {
            var rackItem = AutomationMlFactory.CreateDeviceItem(rack.Name);
            AutomationMlAttributesHelper.AddRackPropertyValues(ProductService, rack, rackNumber, rackItem);
            SetRackTypeIdentifier(device, rack, rackItem);
            // Module items are built after the rack attributes and identifier, and replace any
            // existing internal elements.
            var internalRackItems = CreateRackModuleItems(device, rack, exportAccessories);

            rackItem.InternalElement = internalRackItems.ToArray();

            return rackItem;
        }

        private void HandleCommunicationInterfaceBusAdapter(Module module, IDeviceItem deviceItem)
        {
            // The PROFIBUS interface module gets no bus adapter; it returns before any interface
            // lookup.
            if (IsProfibusInterfaceModule(module))
            {
                return; // no interface-bus-adapter needed
            }

            var communicationInterfaces =
                deviceItem.Elements.OfType<CommunicationInterface>().ToList();

            // Only the interface named "X1" receives a bus adapter; a module without it is left
            // unchanged.
            var firstCommunicationInterface = communicationInterfaces.FirstOrDefault(ci => ci.Name == FirstProfinetInterfaceName);

            if (firstCommunicationInterface == null) return; // no interface needed

            AddBusAdapter(module, firstCommunicationInterface);

            if (module.Mlfb == "6ES7155-6AA00-0BN0")
            {
                AddServerModule(module);
            }
        }

        private void AddServerModule(Module module)
        {
        }


        /// <summary>
        /// Check if module is an interface or CPU.
        /// </summary>
        /// <param name="article">The article.</param>
        /// <returns>true, if it is an interface module; otherwise, false.</returns>
        private bool IsHeadModule(IArticle article)
        {
            var isInterfaceModule = Et200SpHelper.IsInterfaceModule(ProductService, article.Mlfb);
            var isCpuModule = Et200SpHelper.IsCpuModule(ProductService, article.Mlfb);

            return isInterfaceModule || isCpuModule;
        }

        private static bool IsProfibusInterfaceModule(IArticle article)
        {
            return article.Mlfb == "6ES7155-6BA00-0CN0";
        }

        private void SetRackTypeIdentifier(Cyravex.Business.SelectionTool.Model.Device device, Rack rack, DeviceItem rackItem)
        {
            // The general rack identifier is set first so the extension override below takes
            // precedence.
            ChangeRackTypeIdentifier(device, rackItem);

            // Only racks of type "Extension" get the extension identifier.
            if (rack.RackType == "Extension")
            {
                rackItem.TypeIdentifier = "System:Rack.ET200SP/ALExtension";
            }
        }
    }
}
