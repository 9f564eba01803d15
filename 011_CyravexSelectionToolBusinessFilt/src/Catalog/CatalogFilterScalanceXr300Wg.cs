/*
 * Limits an Xr300Wg catalog to modules matching the voltage type of the device's first rack in the
 * Switch article group. Without such a rack or a voltage value, the list passes through
 * unfiltered.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Catalog filter for Xr300Wg items.
    /// </summary>
    internal class CatalogFilterScalanceXr300Wg : ICatalogFilter
    {
        /// <summary>
        /// Filters the catalog items by the xr300wg types
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> catalog items.</returns>
        public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            var switchProduct = DeviceHelper.GetRacks(solutionGraph, device).FirstOrDefault(item => productService.IsMemberOfArticleGroup(item.Mlfb, "Switch"));

            if (switchProduct == null)
            {
                return catalogList;
            }

            var voltageProperty = productService.GetArticlePropertyValue(switchProduct.Mlfb, "VoltageType");

            if (voltageProperty.IsNull)
            {
                return catalogList;
            }

            // The comparison is exact and case-sensitive, so only the value "DC" selects the DC
            // branch; any other value takes the second branch.
            if (voltageProperty.AsString().Equals("DC"))
            {
                // Folders always stay; on DC only Powermodule or SfpModule articles remain, so
                // other articles disappear.
                return catalogList.Where(item => item.IsFolder || (item.IsArticle && (productService.IsMemberOfArticleGroup(item.Mlfb, "Powermodule") || productService.IsMemberOfArticleGroup(item.Mlfb, "SfpModule"))));
            }
            // Otherwise Powermodule articles are removed unless they are also SfpModule members.
            // Items that are neither folder nor article are dropped in both branches.
            return catalogList.Where(item => item.IsFolder || (item.IsArticle && (!productService.IsMemberOfArticleGroup(item.Mlfb, "Powermodule") || productService.IsMemberOfArticleGroup(item.Mlfb, "SfpModule"))));
        }
    }
}
