/*
 * Factory for the "CompactRtu" device type. All behaviour comes from BasicDeviceFactory: articles
 * attach directly to the device, and the rack-slot overload of AddArticle throws.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class CompactRtuDeviceFactory : BasicDeviceFactory
    {
        public CompactRtuDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType => "CompactRtu";
    }
}
