/*
 * Builds SIPLUS_HCS4200 devices: the rack and its slots come from the HCS helper, which also
 * receives the product service, and plugging is never restricted.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class Hcs4200DeviceFactory:WithRackDeviceFactory
    {
        public Hcs4200DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "SIPLUS_HCS4200"; }
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs.Helper.CreateRackAndSlotsForHcs4200(device, SolutionGraph, ProductService);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            // Every module is accepted in every slot, occupied or not, without the product-service
            // or catalog checks that the other rack factories run.
            return true;
        }
    }
}
