/*
 * Narrows the catalog for an Xc200 device in two chained LINQ passes based on the device's first
 * rack. The SFP media module folder survives only when that rack belongs to the plugable-modules
 * article group. Any non-article whose own sub-catalog is empty is dropped. Both passes are
 * deferred, so the product service is queried only when the caller enumerates the result, and
 * again on every further enumeration.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Linq;
using Cyravex.Business.SelectionTool;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Catalog filter for Xc200 items.
    /// </summary>
    internal class CatalogFilterScalanceXc200 : CatalogFilterScalanceBase
    {
        private const string MediaModulesSfpFolder = "MediaModulesSfp";
        private const string ScalanceXc200WithPlugableModulesArticleGroup = "ScalanceXc200WithPlugableModules";

        /// <summary>
        /// Returns the items which fit to the Xc200 type of the device
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> Items.</returns>
        public override IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph,
            CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            // This takes the first rack of any type, not only the central one; with no racks it is
            // null and the SFP folder is hidden.
            Rack rack = DeviceHelper.GetRacks(solutionGraph, device).FirstOrDefault();
            catalogList = catalogList.Where((item =>
            {
                return CheckForPlugableModulesFolder(rack, item, productService);
            }));

            // This runs only on items that passed the folder check above, because chained Where
            // calls feed each element through both predicates in turn.
            catalogList = catalogList.Where((item =>
            {
                return IsEmptyFolder(device, item, productService) == false;
            }));

            return catalogList;
        }

        private bool CheckForPlugableModulesFolder(Rack rack, CatalogItem catalogItem, IProductService productService)
        {
            // Only the MediaModulesSfp folder is gated here; every other item passes this check
            // unchanged.
            if (catalogItem.IsFolder && catalogItem.Id == MediaModulesSfpFolder)
            {
                if (rack == null)
                {
                    return false;
                }

                if (productService.IsMemberOfArticleGroup(rack.Mlfb, ScalanceXc200WithPlugableModulesArticleGroup))
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Articles are never empty. Any other item counts as empty when the product service
        /// returns no catalog entries for it under the device type, so a folder with zero children
        /// is removed.
        /// </summary>
        private static bool IsEmptyFolder(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (catalogItem.IsArticle)
            {
                return false;
            }
            return productService.GetCatalog(device.DeviceTypeId, catalogItem).Any() == false;
        }
    }
}
