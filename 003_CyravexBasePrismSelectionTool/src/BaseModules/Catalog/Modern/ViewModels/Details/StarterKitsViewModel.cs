/*
 * Folder view model marking its catalog item as not directly selectable, while keeping the filter
 * and compare child lookup of FolderViewModel.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class StarterKitsViewModel : FolderViewModel
    {
        public StarterKitsViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) : base(catalogItem, metaInfos)
        {
            IsDirectSelectable = false;
        }
    }
}
