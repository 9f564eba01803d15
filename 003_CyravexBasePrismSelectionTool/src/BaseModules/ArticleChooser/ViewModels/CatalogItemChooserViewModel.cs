/*
 * Builds the article chooser's catalog entries by wrapping each catalog item in a
 * CatalogItemsViewModel. It keeps only the entries that pass the meta-info filter and have
 * articles.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels {
    public class CatalogItemChooserViewModel : ArticleChooserViewModel {
        public CatalogItemChooserViewModel(ArticleChooserMetaInfos metaInfos)
            : base(metaInfos) {
        }

        /// <summary>
        /// The query is lazy, so the wrappers are created again each time the result is enumerated.
        /// HasArticles is checked only after the filter passes.
        /// </summary>
        protected override IEnumerable<CatalogItemViewModelBase> GetFilteredCatalogItems(IEnumerable<CatalogItem> deviceTypeCatalog) {
            return from catalogItem in deviceTypeCatalog
                let model = new CatalogItemsViewModel(MetaInfos, catalogItem)
                where MetaInfos.Filter(model.CatalogItem) && model.HasArticles
                select model;
        }
    }
}
