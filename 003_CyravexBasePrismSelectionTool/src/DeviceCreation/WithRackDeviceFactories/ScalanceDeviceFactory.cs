/*
 * Builds Scalance devices with no rack or slots, using a device type string supplied by the caller
 * instead of a fixed one. It accepts a switch article only while no device exists yet.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class ScalanceDeviceFactory: WithRackDeviceFactory
    {
        public ScalanceDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService, ISolutionGraph solutionGraph, string deviceType,  bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            // DeviceType is get-only, so this constructor is the only place it is set.
            DeviceType = deviceType;
        }

        protected override string DeviceType { get;  }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            // Scalance is created without rack and slots
        }

       public override bool CanAddArticle(string articleMlfb)
        {
            // Once Device is set, every article is refused here, whatever its group.
            return null == Device && ProductService.IsMemberOfArticleGroup(articleMlfb, "Switch");
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            // Only IsSlotFree decides; no product-service or catalog check is made.
            return IsSlotFree(slot);
        }
    }
}
