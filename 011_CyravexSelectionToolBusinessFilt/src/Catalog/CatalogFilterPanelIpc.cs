using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Offers the filtering of catalog items for PanelIpc devices.
    /// </summary>
    internal class CatalogFilterPanelIpc : ICatalogFilter
    {
        /// <summary>
        /// Returns the items which fit to the PanelIpc type of the device.
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> Items for catalog.</returns>
        public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            List<CatalogItem> list = new List<CatalogItem>();

            foreach (CatalogItem item in catalogList)
            {
                // Accessories are kept only if they belong to the ControlElementsAccessory group.
                if (item.ArticleType == "Accessory" && !productService.IsMemberOfArticleGroup(item.Mlfb, "ControlElementsAccessory"))
                {
                    continue;
                }

                if (item.IsArticle)
                {
                    // Articles sitting directly in a top-level folder are hidden. The item must
                    // have a parent, or this throws.
                    if (item.ParentCatalogItem.ParentCatalogItem == null)
                    {
                        continue;
                    }
                }
                else
                {
                    // Folders stay only if some child is a module, a rack or a
                    // ControlElementsAccessory member.
                    if (CatalogFilterHelper.HasCatalogFolderValidChildren(item, device, solutionGraph, slot, productService,
                        (catalogItem) => catalogItem.ArticleType == "Module" || catalogItem.ArticleType == "Rack" || productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "ControlElementsAccessory")) == false)
                    {
                        continue;
                    }
                }
                list.Add(item);
            }
            return list;
        }
    }
}
