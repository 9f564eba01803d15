/*
 * Catalog message that also carries the catalog item view model to compare, set once in the
 * constructor together with the sender and the meta infos token.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
    class CompareItemMessage : CatalogMessage
    {
        #region Constructor

        public CompareItemMessage(object sender, CatalogMetaInfos token, CatalogItemViewModel catalogItem)
            : base(sender, token)
        {
            CatalogItem = catalogItem;
        }

        #endregion

        #region Properties

        public CatalogItemViewModel CatalogItem { get; private set; }

        #endregion
    }
}
