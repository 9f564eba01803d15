/*
 * Factory for "NetworkSecurity" devices built on BasicDeviceFactory. It differs only in which
 * articles it accepts.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class NetworkSecurityDeviceFactory : BasicDeviceFactory
    {
        public NetworkSecurityDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType => "NetworkSecurity";

        /// <summary>
        /// Replaces the base type-code check. An article is accepted when the product service
        /// places it in the ScalanceS or the ScalanceM article group, whatever its type code.
        /// </summary>
        public override bool CanAddArticle(string articleMlfb)
        {
            return ProductService.IsMemberOfArticleGroup(articleMlfb, "ScalanceS")
                || ProductService.IsMemberOfArticleGroup(articleMlfb, "ScalanceM");
        }
    }
}
