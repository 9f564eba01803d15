/*
 * Grouping catalog item that loads its sub-catalog in the constructor unless preload is false, in
 * which case loading is left to later calls.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class GroupingViewModel : CatalogItemViewModel
    {
        public GroupingViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos, bool preload = true) : base(catalogItem, metaInfos)
        {
            if (preload)
            {
                LoadSubCatalog();
            }
        }
    }
}
