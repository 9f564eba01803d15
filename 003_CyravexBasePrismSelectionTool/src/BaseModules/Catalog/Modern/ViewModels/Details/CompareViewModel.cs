/*
 * Adds no members to CatalogItemViewModel; it is a distinct type over the same catalog item and
 * meta infos, with all behavior inherited.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class CompareViewModel : CatalogItemViewModel
    {
        public CompareViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos)
            : base(catalogItem, metaInfos)
        {
        }
    }
}
