/*
 * Converts the visible slots of a device's rack into AutomationML device items for export. Slots
 * are handled in the order the rack helper returns them. A named slot yields a module item that
 * goes into the returned list. An unnamed slot yields a DP communication interface item, which is
 * nested under the last CPU module item met earlier in that walk.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    internal class Et200SExportConverter : ExportConverterBase
    {
        /// <summary>
        /// Position number given to every DP communication interface item this converter creates.
        /// </summary>
        private const int DpPositionNumber = 5;

        public Et200SExportConverter(ISolutionGraph solutionGraph,
            IProductService productService,
            ProfibusSystemCounter profibusSystemCounter) : base(solutionGraph,
            productService, profibusSystemCounter)
        {
        }

        protected override IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
        {
            // A missing rack yields no items rather than an error.
            if (null == rack)
                return Enumerable.Empty<DeviceItem>();

            var slots = RackHelper.GetSlots(SolutionGraph, rack).Where(s => s.Visible);
            var communicationItems = new List<DeviceItem>();
            DeviceItem cpuModuleItem = null;

            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(SolutionGraph, slot);
                if (null == module)
                    continue;

                // True when the slot has no name; such slots produce a communication interface
                // item instead of a standalone module item.
                var isModuleInSlot = string.IsNullOrEmpty(slot.Name);
                
                var moduleItem = !isModuleInSlot ?
                    CreateModuleItem(device, module) : CreateCommunicationInterfaceItem(module, DpPositionNumber, "DP");

                AddAccessories(device, module, moduleItem, exportAccessories);

                // Only named-slot items are returned directly; unnamed-slot items reach the output
                // only through the CPU item they are attached to.
                if (!isModuleInSlot)
                    communicationItems.Add(moduleItem);
                else
                    AddElementToCpu(cpuModuleItem, moduleItem);

                // Checked after the item is placed, so a CPU module can only receive interface
                // items from slots that come after it.
                if (AutomationMlStructureHelper.IsCpuModule(ProductService, module))
                    cpuModuleItem = moduleItem;
            }

            return communicationItems;
        }
    }
}
