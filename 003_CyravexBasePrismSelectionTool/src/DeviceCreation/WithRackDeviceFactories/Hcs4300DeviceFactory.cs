/*
 * Builds SIPLUS_HCS4300 devices: the rack and slots come from the helper's HCS4300 variant, called
 * with the product service and the value 26, and plugging is never restricted.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class Hcs4300DeviceFactory:WithRackDeviceFactory
    {
        public Hcs4300DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "SIPLUS_HCS4300"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            // The same value 26 is passed for every device this factory builds.
            Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs.Helper.CreateRackAndSlotsForHcs4300(device, SolutionGraph, ProductService, 26);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            // As with the HCS4200, every module fits every slot, occupied or not, with no
            // product-service or catalog check.
            return true;
        }
    }
}
