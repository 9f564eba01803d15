/*
 * Catalog filter that applies no restriction: GetFilterItems ignores the slot, device, graph,
 * parent item and service and returns the given catalog list unchanged.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
	internal class CatalogFilterDefault : ICatalogFilter
	{
		public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
		{
			return catalogList;
		}
	}
}
