/*
 * Builds S7_1200 devices: a helper creates the rack and then fills it with slots using the product
 * service, and a module may be plugged into any empty slot the product service allows.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S71200;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class S71200DeviceFactory:WithRackDeviceFactory
    {
        public S71200DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, 
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "S7_1200"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            // The rack has to exist before it can be handed to CreateSlots.
            var rack = S71200Helper.CreateRack(SolutionGraph, device);
            S71200Helper.CreateSlots(ProductService, SolutionGraph, rack);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            // No neighbour check and no catalog filter follow, so the product service alone
            // decides for an empty slot.
            if (SlotHelper.HasModule(SolutionGraph, slot))
                return false;

            return ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceType, SolutionGraph);
        }
    }
}
