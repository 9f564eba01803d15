/*
 * Like its sibling detail types, adds nothing to CatalogItemViewModel; it passes item and meta
 * infos to the base and inherits everything.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class DeviceTypeViewModel : CatalogItemViewModel
    {
        public DeviceTypeViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos)
            : base(catalogItem, metaInfos)
        {
        }
    }
}
