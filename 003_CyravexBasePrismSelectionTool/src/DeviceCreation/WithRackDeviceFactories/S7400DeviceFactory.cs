/*
 * Builds S7_400 devices: a helper creates the racks, and each rack is then given its slots through
 * the product service. CanPlugInto stops at the first refusal among three checks: IsSlotFree, the
 * product service's slot rule for this device type, and a catalog filter built for the device.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.Controller.S7400;
using Cyravex.Collections;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class S7400DeviceFactory : WithRackDeviceFactory
    {
        public S7400DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, 
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "S7_400"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            var racks = S7400Helper.CreateRacks(SolutionGraph, device,1,false);

            // Every rack returned by CreateRacks gets its slots before this method ends.
            racks.ForEach(rackItem =>
            {
                S7400Helper.CreateSlots(ProductService, SolutionGraph, rackItem);
            });
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {

            // An occupied slot fails here, before the product service or the catalog filter is
            // asked.
            if (!IsSlotFree(slot))
                return false;

            if (!ProductService.AllowToSelectSlot(slot, module.Mlfb,true, DeviceType, SolutionGraph))
                return false;

            return new CatalogFilterWrapper(ProductService, SolutionGraph,device).CanPlugInto(slot, module);
        }
    }
}
