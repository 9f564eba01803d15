/*
 * A catalog message carrying, besides sender and token, the catalog item given at construction;
 * only this class can change the item.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
	internal class SelectCatalogItemsMessage : CatalogMessage
	{
		public SelectCatalogItemsMessage(object sender, CatalogMetaInfos token, CatalogItem catalogItem)
			: base(sender, token)
		{
			CatalogItem = catalogItem;
		}

        public CatalogItem CatalogItem { get; private set; }
    }
}
