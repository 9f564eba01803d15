/*
 * Factory shared by the Sitop device ids. It keeps the caller's id as DeviceType and accepts only
 * power-supply articles, and none once the device already has a power-supply accessory.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Helper = Cyravex.Business.SelectionTool.Specific.IndustrialCommunication.Helper;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class SitopDeviceFactory : BasicDeviceFactory
    {
        public SitopDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, string deviceTypeId, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            DeviceType = deviceTypeId;
        }

        protected override string DeviceType { get; }

        /// <summary>
        /// With a device that already has an accessory in the PowerSupply group, every article is
        /// refused. Without one, or before any device exists, an article is accepted only if it is
        /// in that group itself.
        /// </summary>
        public override bool CanAddArticle(string articleMlfb)
        {
            if (null != Device && DeviceHelper.GetArticles<Accessory>(SolutionGraph, Device, false).Any(a => IsPowerSupply(a.Mlfb)))
            {
                return false;
            }
            return IsPowerSupply(articleMlfb);
        }

        private bool IsPowerSupply(string articleMlfb)
        {
            return ProductService.IsMemberOfArticleGroup(articleMlfb, "PowerSupply");
        }
    }
}
