/*
 * Folder view model whose catalog item cannot be selected directly; filter and compare lookup is
 * inherited unchanged from FolderViewModel.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class SiplusViewModel : FolderViewModel
    {
        public SiplusViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) : base(catalogItem, metaInfos)
        {
            IsDirectSelectable = false;
        }
    }
}
