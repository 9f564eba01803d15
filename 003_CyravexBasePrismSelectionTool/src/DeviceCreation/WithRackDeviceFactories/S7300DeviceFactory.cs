/*
 * Builds S7_300 devices: a helper creates the racks, and each rack gets its slots from a second
 * helper call. CanPlugInto checks in turn that the slot is free, that the product service allows
 * it for this device type, and what a catalog filter built for the device says, stopping at the
 * first refusal.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
using Cyravex.Collections;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class S7300DeviceFactory : WithRackDeviceFactory
    {
        public S7300DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, 
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "S7_300"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            var racks = S7300Helper.CreateRacks(SolutionGraph, device, 1);
            
            // Slots are created rack by rack, so every rack the helper returns gets its own set.
            racks.ForEach(rackItem =>
            {
                S7300Helper.CreateSlots(ProductService,SolutionGraph, rackItem);
            });
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {

            // Each check runs only when the one before it passed, so the catalog filter is built
            // only for a free, allowed slot.
            if (!IsSlotFree(slot))
                return false;

            if (!ProductService.AllowToSelectSlot(slot, module.Mlfb,true, DeviceType, SolutionGraph))
                return false;

            return new CatalogFilterWrapper(ProductService, SolutionGraph,device).CanPlugInto(slot, module);
        }
    }
}
