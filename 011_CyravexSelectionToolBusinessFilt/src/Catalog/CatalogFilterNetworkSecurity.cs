using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Linq;
using Cyravex.Business.SelectionTool;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Implements the catalog filter for the network security branch.
    /// </summary>
    internal class CatalogFilterNetworkSecurity : ICatalogFilter
    {
        /// <summary>
        /// Filters the catalog items for the network security group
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
            // Filter Antennas und AntennaCables
            return catalogList.Where(item => { return item.Id != "Antennas" && item.Id != "AntennaCables"; });
        }
    }
}
