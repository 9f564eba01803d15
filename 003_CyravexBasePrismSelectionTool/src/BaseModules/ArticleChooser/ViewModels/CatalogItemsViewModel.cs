/*
 * Concrete tree node that loads its children from the product service for the configured device
 * type and keeps only those that pass the Filter predicate and contain an article. Each child gets
 * the same meta info bundle, so the filter applies at every level of the tree.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using CatalogItem = Cyravex.Business.SelectionTool.Model.CatalogItem;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels
{
    public class CatalogItemsViewModel : CatalogItemViewModelBase
    {
        private readonly ArticleChooserMetaInfos _metaInfos;

        public CatalogItemsViewModel(ArticleChooserMetaInfos metaInfos, CatalogItem catalogItem) : base(catalogItem)
        {
            _metaInfos = metaInfos;
        }

        protected override IEnumerable<CatalogItemViewModelBase> GetChildren(CatalogItem parentCatalogItem)
        {
            return _metaInfos.ProductService.GetCatalog(_metaInfos.DeviceTypeId, parentCatalogItem)
                .Select(catalogItem => new CatalogItemsViewModel(_metaInfos, catalogItem))
                .Where(HasModules);
        }

        /// <summary>
        /// Filter is called without a null check, so a bundle used here needs Filter set; the
        /// HasArticles check loads the candidate's subtree.
        /// </summary>
        private bool HasModules(CatalogItemsViewModel item) => _metaInfos.Filter(item.CatalogItem) && item.HasArticles;
    }
}
