using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Catalog filter implementation which does nothing but returning all catalog items.
    /// </summary>
    internal class CatalogFilterFamilies : ICatalogFilter
    {
        /// <summary>
        /// Doing nothing but returning all catalog items.
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> returns all catalog items</returns>
        public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            // Returns the same sequence instance unchanged; slot, device and graph are not read.
            return catalogList;
        }
    }
}
