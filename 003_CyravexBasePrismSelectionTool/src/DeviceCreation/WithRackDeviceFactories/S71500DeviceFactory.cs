/*
 * Builds S7_1500 devices: a helper creates the rack and then its slots, and CanPlugInto decides
 * where a module may go. Occupied slots and slots the product service rejects fail first. From
 * position 3 on, an empty left neighbour decides the result directly, and every other case goes to
 * a catalog filter built for the device.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class S71500DeviceFactory:WithRackDeviceFactory
    {
        public S71500DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, 
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "S7_1500"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            var rack = S71500Helper.CreateRack(SolutionGraph, device);
            S71500Helper.CreateSlots(ProductService, SolutionGraph, rack);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            if (SlotHelper.HasModule(SolutionGraph, slot))
                return false;

            if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceType, SolutionGraph))
                return false;

            // Positions 0 to 2 never take the neighbour shortcut. Example: a power module for
            // position 5 with position 4 empty is refused here, while the same module for position
            // 2 with position 1 empty goes to the catalog filter.
            if (slot.SlotPositionInRack >= 3)
            {
                var rack = SolutionGraph.GetParent<Rack>(slot);
                // When no slot has the position one lower, the shortcut is skipped and the catalog
                // filter decides.
                var previousSlot = RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == slot.SlotPositionInRack - 1);

                // With the left slot empty the result is decided here: refused when the module is
                // a CPU or a power module; the catalog filter is not run.
                if (null != previousSlot && !SlotHelper.HasModule(SolutionGraph, previousSlot))
                {
                    return !(ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu") 
                    || ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));
                }
            }

            return new CatalogFilterWrapper(ProductService, SolutionGraph,device).CanPlugInto(slot, module);
        }
    }
}
