/*
 * Contract for narrowing a catalog list offered for a slot in a device. The parent catalog node,
 * solution graph and product service are available for the decision.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
    {
    public interface ICatalogFilter
        {
        IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph,
            CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService);
        }
    }
