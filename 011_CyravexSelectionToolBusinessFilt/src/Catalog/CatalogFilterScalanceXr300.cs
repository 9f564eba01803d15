/*
 * Filters the catalog for an Xr300 switch by properties of the device's central rack. It chains
 * pulse-smoother removal, an accessory-folder cable rule, the base EEC rule and finally the base
 * S7-1500 mounting-kit rule. Each step takes the previous step's sequence, so an item must pass
 * all four to be shown.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using System.Linq;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Switch;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Implements the catalog filter for scalance xr300 items.
    /// </summary>
    internal class CatalogFilterScalanceXr300 : CatalogFilterScalanceBase
    {
        private const string Accessories = "Accessories_Folder";

        /// <summary>
        /// Acts only inside the accessories folder: 24 V DC racks lose every Cable-group item, AC
        /// 220 V racks keep only Cable-group items, and racks with neither voltage see the list
        /// unchanged. The DC test is checked first, so it wins if both report true.
        /// parentCatalogItem is read without a null check, so it must be set.
        /// </summary>
        private static IEnumerable<CatalogItem> FilterAccessoryFolder(IProductService productService, IEnumerable<CatalogItem> catalogItems, Rack centralRack, CatalogItem parentCatalogItem)
        {
            if (parentCatalogItem.Id != Accessories)
            {
                return catalogItems;
            }

            if (SwitchHelper.HasVoltageDc24Volt(productService, centralRack))
            {
                return catalogItems.Where(item => !productService.IsMemberOfArticleGroup(item.Mlfb, "Cable"));
            }
            if (SwitchHelper.HasVoltageAc220Volt(productService, centralRack))
            {
                return catalogItems.Where(item => productService.IsMemberOfArticleGroup(item.Mlfb, "Cable"));
            }

            return catalogItems;
        }

        /// <summary>
        /// Returns all items which match to the power supply of the given central <paramref name="centralRack"/>.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="catalogList"></param>
        /// <param name="centralRack"></param>
        /// <returns></returns>
        public static IEnumerable<CatalogItem> FilterByPowerSupply(IProductService productService, IEnumerable<CatalogItem> catalogList, Rack centralRack)
        {
            // Any rack not reported as 24 V DC loses the pulse smoother article; only DC racks
            // keep it.
            if (!SwitchHelper.HasVoltageDc24Volt(productService, centralRack))
            {
                // Remove Pulse Smoother for AC
                return catalogList.Where(item => item.Mlfb != "6GK5598-1AA00-3AA0");
            }
            return catalogList;
        }

        private IEnumerable<CatalogItem> FilterBy230VCable(IProductService productService, IEnumerable<CatalogItem> catalogItems, Rack centralRack)
        {
            var withoutAcCable = productService.IsMemberOfArticleGroup(centralRack.Mlfb, "ScalanceWithoutAcCable");
            if (!withoutAcCable)
            {
                return catalogItems;
            }

            return catalogItems.Where(item => !productService.IsMemberOfArticleGroup(item.Mlfb, "Cable"));
        }

        /// <summary>
        /// Returns the items which fit to the Xr300 type of the device.
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="catalogList"></param>
        /// <param name="productService"></param>
        /// <returns> Items for catalog.</returns>
        public override IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            // The same central rack feeds every step, and FilterByEec reads its Mlfb directly, so
            // a central rack must exist. For example, a 24 V DC rack opened under
            // Accessories_Folder keeps the pulse smoother and drops its Cable-group items. It then
            // drops whichever of the two EEC-related articles does not match the rack's article
            // text.
            Rack centralRack = DeviceHelper.GetRacks(solutionGraph, device).FirstOrDefault(rack => rack.RackType == "Central");
            IEnumerable<CatalogItem> modifiedCatalogList = FilterByPowerSupply(productService, catalogList, centralRack);
            IEnumerable<CatalogItem> filteredCatalogItems = FilterAccessoryFolder(productService, modifiedCatalogList, centralRack, parentCatalogItem);
            // The EEC text lookup runs immediately when this is called, while the Where predicates
            // of the earlier steps stay deferred until enumeration.
            IEnumerable<CatalogItem> filteredByEec = FilterByEec(filteredCatalogItems, centralRack, productService);
            return GetFilterCatalogItems(filteredByEec, centralRack, parentCatalogItem, productService);
        }
    }
}
