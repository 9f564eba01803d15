/*
 * Builds ET200_S devices: it creates their rack and slots through the S-series helper, refuses
 * motor starter articles, and decides whether a module may be plugged into a slot. The plug check
 * runs in a fixed order. An occupied slot, or one the product service rejects, ends it with false.
 * After that, an empty left neighbour can settle the result directly, and otherwise a catalog
 * filter built for the device has the final word.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.IoSystems.S;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class Et200SDeviceFactory:WithRackDeviceFactory
    {
        public Et200SDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "ET200_S"; }
        }
        
        protected override void AddRackWithSlotsInternal(Device device)
        {
            Cyravex.Business.SelectionTool.Specific.IoSystems.S.Helper.CreateRackAndSlots(device, SolutionGraph);
        }
        
        public override bool CanAddArticle(string articleMlfb)
        {
            // Motor starter articles are refused before base.CanAddArticle is consulted, so
            // nothing in the base check can admit them.
            if (ProductService.IsMemberOfArticleGroup(articleMlfb, "MotorStarter"))
                return false;

            return base.CanAddArticle(articleMlfb);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            if (SlotHelper.HasModule(SolutionGraph, slot))
                return false;

            if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceType, SolutionGraph))
                return false;


            // Position 0 has no left neighbour, so after the first two checks it goes straight to
            // the catalog filter.
            if (slot.SlotPositionInRack > 0)
            {
                var rack = SolutionGraph.GetParent<Rack>(slot);
                var previousSlot = RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == slot.SlotPositionInRack - 1);

                // Example: a module for position 4 with position 3 empty is decided here, and it
                // is accepted unless it belongs to both the Interfacemodule and Cpu groups. Motor
                // starters skip this shortcut and reach the catalog filter.
                if (null != previousSlot && !SlotHelper.HasModule(SolutionGraph, previousSlot) && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "MotorStarter"))
                {
                    return !(ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") && ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));
                }
            }

            // A new catalog filter is built on each call, for the device passed in.
            return new CatalogFilterWrapper(ProductService, SolutionGraph,device).CanPlugInto(slot, module);
        }
    }
}
