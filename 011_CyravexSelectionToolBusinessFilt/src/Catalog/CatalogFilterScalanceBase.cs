using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Switch;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Base implementation of the catalog filter for scalance devices.
    /// </summary>
    internal class CatalogFilterScalanceBase : ICatalogFilter
    {
        /// <summary>
        /// Catalog number of the mounting kit, offered only when the central rack supports the
        /// S7-1500 rail.
        /// </summary>
        private const string S71500MountingKit = "6GK5980-2EA00-0AA1";
        /// <summary>
        /// Filters the catalog items by the central rack.
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> catalog items.</returns>
        public virtual IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            // If no rack has type "Central", centralRack is null and the property lookup that
            // follows is handed a null rack.
            Rack centralRack = DeviceHelper.GetRacks(solutionGraph, device).FirstOrDefault(rack => rack.RackType == "Central");
            return GetFilterCatalogItems(catalogList, centralRack, parentCatalogItem, productService);
        }

        internal virtual IEnumerable<CatalogItem> GetFilterCatalogItems(IEnumerable<CatalogItem> catalogList, Rack centralRack, CatalogItem parentCatalogItem, IProductService productService)
        {
            return FilterByS71500MountingKit(catalogList, centralRack, productService);
        }

        private IEnumerable<CatalogItem> FilterByS71500MountingKit(IEnumerable<CatalogItem> catalogList, Rack centralcRack, IProductService productService)
        {
            // Without a central rack no rack supports the S7-1500 rail, so the kit is not offered.
            var useMountingKit = null != centralcRack && productService.GetArticlePropertyValue(centralcRack.Mlfb, "FixingS71500Rail").AsBool();

            if (!useMountingKit)
            {
                return catalogList.Where(c => c.Mlfb != S71500MountingKit);
            }
            return catalogList;
        }

        protected IEnumerable<CatalogItem> FilterByEec(IEnumerable<CatalogItem> catalogList, Rack centralcRack, IProductService productService)
        {
            // Case-insensitive check whether the rack's article text mentions "eec"; which of the
            // two articles is removed depends on it.
            var text = productService.GetArticleText(centralcRack.Mlfb, CultureInfo.CurrentCulture, null).ToLower();

            if (!text.Contains("eec"))
            {
                return catalogList.Where(x => x.Mlfb != "6GK1900-0AQ00");
            }
            return catalogList.Where(x => x.Mlfb != "6GK1900-0AB00");
        }
    }
}
