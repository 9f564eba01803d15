/*
 * Builds SitopPsu8600 devices: one helper call creates both the rack and its slots. CanPlugInto
 * stops at the first refusal among three checks: slot freedom, the product service's slot rule for
 * this device type, and a catalog filter built for the device.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.SitopPsu8600;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class SitopPsu8600DeviceFactory : WithRackDeviceFactory
    {
        public SitopPsu8600DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, 
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "SitopPsu8600"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            // Rack and slots come from a single helper call, unlike the S7 factories, which create
            // the rack and its slots in separate calls.
            Psu8600Helper.CreateRackAndSlots(SolutionGraph,device);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {

            if (!IsSlotFree(slot))
                return false;

            // The DeviceType string "SitopPsu8600" is passed along with the module number, so the
            // slot rule is asked for this device type.
            if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceType, SolutionGraph))
                return false;

            return new CatalogFilterWrapper(ProductService, SolutionGraph,device).CanPlugInto(slot, module);
        }
    }
}
