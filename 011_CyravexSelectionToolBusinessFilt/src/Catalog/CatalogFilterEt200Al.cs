using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Offers the filtering of catalog items for Et200Al items like AdapterModule and PowerModule,
    /// </summary>
    internal class CatalogFilterEt200Al : ICatalogFilter
    {
        private const string Accessories = "Accessories_Folder";
        private const string InterfaceModule = "InterfaceModule";
        private const string InterfaceModuleSlotPositionInRack = "0";

        /// <summary>
        /// Returns the items which fit to the Et200Al type of the device.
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
            var list = new List<CatalogItem>();
            // The input is materialised once so the loop below does not enumerate a deferred query
            // again.
            catalogList = catalogList.ToList();

            foreach (var catalogItem in catalogList)
            {
                // Items in the accessories folder, or directly inside it, bypass every later rule,
                // including the empty-slot break.
                if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, Accessories) || CatalogFilterHelper.CheckCatalogItemsForId(catalogItem.ParentCatalogItem, Accessories))
                {
                    // all accessories have to shown
                    list.Add(catalogItem);
                    continue;
                }

                // While the slot before this one is empty, nothing but accessories can be offered
                // for any slot except the interface module slot "0".
                if (CatalogFilterHelper.PredecessorSlotIsEmpty(slot, solutionGraph) && slot.Name != InterfaceModuleSlotPositionInRack)
                {
                    // Continue rather than break, so accessories later in the list are still
                    // added to the result.
                    continue;
                }

                switch (slot.Name)
                {
                    // Slot "0" shows only articles and the interface module folder; every other
                    // folder is dropped.
                    case InterfaceModuleSlotPositionInRack:
                        if (!catalogItem.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, InterfaceModule))
                        {
                            continue;
                        }

                        break;
                    default:
                        // Every other slot shows all articles and all folders except the interface
                        // module folder.
                        if (!catalogItem.IsArticle && CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, InterfaceModule))
                        {
                            continue;
                        }

                        break;
                }

                // Folders are kept only if they hold at least one valid child; the predicate
                // accepts every child, so only emptiness or the helper's own checks remove a
                // folder.
                if (!catalogItem.IsArticle)
                {
                    // remove empty folders and those, which have only invalid children
                    if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => true))
                    {
                        continue;
                    }
                }

                list.Add(catalogItem);
            }

            return list;
        }

        /// <summary>
        /// Checks the temperature limits of the device type and the catalog item.
        /// </summary>
        /// <param name="device">device.</param>
        /// <param name="catalogItem">catalog item.</param>
        /// <param name="productService">product service.</param>
        /// <returns></returns>
        private bool CheckArticleTemperature(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (productService == null)
            {
                throw new ArgumentNullException(nameof(productService));
            }

            if (null == catalogItem)
            {
                throw new ArgumentNullException(nameof(catalogItem));
            }

            // A device without either temperature limit skips the temperature check entirely and
            // accepts every item.
            var min = device.Properties.GetKeyValue("TemperatureMin");
            var max = device.Properties.GetKeyValue("TemperatureMax");

            if (min == null || max == null)
            {
                return true;
            }

            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;

            // Only the exact, case-sensitive value "vertical" counts as vertical; null, empty or
            // any other value is treated as not vertical.
            var isVertical = !string.IsNullOrEmpty(installationPosition) && installationPosition == "vertical";
            return FilterHelperS7.CheckArticleTemperature(catalogItem.Mlfb, Convert.ToInt32(min), Convert.ToInt32(max), isVertical, productService, device.DeviceTypeId);
        }
    }
}
