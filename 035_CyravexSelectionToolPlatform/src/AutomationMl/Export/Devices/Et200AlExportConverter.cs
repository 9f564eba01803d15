/*
 * Turns an ET200AL device from the solution graph into AutomationML rack items for export.
 * GetRackDeviceItems builds up to three racks in a fixed order. Rack_0 holds only the interface
 * module. Extension racks 1 and 2 are each picked by a slot name they contain. Each extension rack
 * lists the modules in its visible slots, with their accessories when asked. It skips interface
 * modules, so these appear only in Rack_0. The base class supplies module item creation, accessory
 * handling and the SolutionGraph and ProductService properties.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Al;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    internal class Et200AlExportConverter : ExportConverterBase
    {
        private const int CentralRackNumber = 0;
        private const string CentralRackName = "Rack_0";
        /// <summary>
        /// Slot names that mark the two extension racks. GetFirstExtensionRack and
        /// GetSecondExtensionRack each return the first rack whose slots include the matching name.
        /// </summary>
        private const string FirstExtensionRackSlotName = "2";
        private const string SecondExtensionRackSlotName = "19";

        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        public Et200AlExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter) : base(solutionGraph, productService, profibusSystemCounter)
        {
            // These fields are kept alongside the base class. Some members read them, while others
            // read the base SolutionGraph and ProductService properties.
            _solutionGraph = solutionGraph;
            _productService = productService;
        }

        private void AddRackWithInterfaceModule(ICollection<DeviceItem> rackWithModules, Device device)
        {
            var interfaceModuleRack = CreateInterfaceModuleRack();

            var articles = _solutionGraph.GetArticles(device);
            // Only the first article in the "Interfacemodule" group is used. If there is none, the
            // method returns before adding anything, so the result then has no Rack_0.
            var interfaceModule = SolutionProductHelper.GetArticlesByArticleGroup(_productService, articles, "Interfacemodule").FirstOrDefault();

            if (null == interfaceModule)
            {
                return;
            }

            var deviceItem = CreateModuleItem(device, interfaceModule);
            // Rack_0 holds exactly this one module item.
            interfaceModuleRack.InternalElement = deviceItem.Yield().ToArray();

            rackWithModules.Add(interfaceModuleRack);
        }

        private static DeviceItem CreateInterfaceModuleRack()
        {
            var interfaceModuleRack = AutomationMlFactory.CreateDeviceItem(CentralRackName);
            interfaceModuleRack.TypeIdentifier = "System:Rack.ET200AL";
            interfaceModuleRack.PositionNumber = CentralRackNumber;
            return interfaceModuleRack;
        }

        protected override IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
        {
            if (null == rack)
            {
                return Enumerable.Empty<DeviceItem>();
            }

            // Hidden slots are dropped before any module lookup.
            var slots = RackHelper.GetSlots(SolutionGraph, rack).Where(s => s.Visible);
            var rackModuleItems = new List<DeviceItem>();

            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(SolutionGraph, slot);
                // Empty slots are skipped. Interface modules are skipped too, because
                // AddRackWithInterfaceModule already places the interface module in Rack_0.
                if (null == module || IsInterfaceModule(module))
                {
                    continue;
                }

                var moduleItem = CreateModuleItem(device, module);

                AddAccessories(device, module, moduleItem, exportAccessories);

                rackModuleItems.Add(moduleItem);
            }

            return rackModuleItems;
        }

        private Rack GetFirstExtensionRack(IEnumerable<Rack> racks)
        {
            foreach (var rack in racks)
            {
                var slots = RackHelper.GetSlots(SolutionGraph, rack).ToList();
                if (slots.Any(s => s.Name == FirstExtensionRackSlotName))
                {
                    return rack;
                }
            }

            return null;
        }

        protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
        {
            var racks = DeviceHelper.GetArticles<Rack>(_solutionGraph, device).ToList();
            var rackDeviceItems = new List<DeviceItem>();

            // The order of the calls sets the order of the output: Rack_0, then Rack_1, then
            // Rack_2.
            AddRackWithInterfaceModule(rackDeviceItems, device);

            var firstExtensionRack = GetFirstExtensionRack(racks);
            // If no rack has a slot named "2", firstExtensionRack is null and
            // CreateRackModuleItems returns nothing. An empty Rack_1 is still added, and the same
            // holds for Rack_2 below.
            var firstExtensionRackItem = GetRackWithModules(device, firstExtensionRack, 1, exportAccessories);
            rackDeviceItems.Add(firstExtensionRackItem);

            var secondExtensionRack = GetSecondExtensionRack(racks);
            var secondExtensionRackItem = GetRackWithModules(device, secondExtensionRack, 2, exportAccessories);
            rackDeviceItems.Add(secondExtensionRackItem);

            return rackDeviceItems;
        }

        protected override DeviceItem GetRackWithModules(Device device, Rack rack, int rackNumber, bool exportAccessories)
        {
            var rackNr = rackNumber;
            // For rackNumber 2 this gives the name Rack_2 with PositionNumber 2.
            var rackWithModule = AutomationMlFactory.CreateDeviceItem($"Rack_{rackNr}");
            rackWithModule.PositionNumber = rackNr;
            rackWithModule.TypeIdentifier = "System:Rack.ET200AL/Extension";
            var moduleItems = CreateRackModuleItems(device, rack, exportAccessories);
            rackWithModule.InternalElement = moduleItems.ToArray();

            return rackWithModule;
        }

        private Rack GetSecondExtensionRack(IEnumerable<Rack> racks)
        {
            foreach (var rack in racks)
            {
                var slots = RackHelper.GetSlots(SolutionGraph, rack).ToList();
                if (slots.Any(s => s.Name == SecondExtensionRackSlotName))
                {
                    return rack;
                }
            }

            return null;
        }

        private bool IsInterfaceModule(Article article)
        {
            // The check uses the article's Mlfb through the product service. It does not use the
            // article group that picks the interface module for Rack_0.
            return Helper.IsInterfaceModule(ProductService, article.Mlfb);
        }
    }
}
