using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Implements the catalog filter for scalance x300 items.
    /// </summary>
    internal class CatalogFilterScalanceX300 : CatalogFilterScalanceBase
    {
        /// <summary>
        /// Filters the catalog items by the given <paramref name="productService"/>
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> catalog items.</returns>
        public override IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            // Same central rack lookup as in the base class; the modular filter runs before the
            // base mounting kit filter.
            Rack centralRack = DeviceHelper.GetRacks(solutionGraph, device).FirstOrDefault(rack => rack.RackType == "Central");
            IEnumerable <CatalogItem> modifiedCatalogList = FilterByModular(productService, catalogList, centralRack);
            return GetFilterCatalogItems(modifiedCatalogList, centralRack, parentCatalogItem, productService);
        }

        private IEnumerable<CatalogItem> FilterByModular(IProductService productService, IEnumerable<CatalogItem> catalogList, Rack centralRack)
        {
            // One specific catalog number is excluded when the central rack is modular.
            var isModular = productService.GetArticlePropertyValue(centralRack.Mlfb, "IsModular").AsBool();
            if (isModular)
            {
                return catalogList.Where(x => x.Mlfb != "6GK5991-2AH00-8AA0");
            }
            return catalogList;
        }
    }
}
