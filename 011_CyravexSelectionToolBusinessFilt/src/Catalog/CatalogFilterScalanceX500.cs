/*
 * Narrows the catalog offered under a SCALANCE X500 central rack by chaining filters onto the base
 * class result. GetFilterCatalogItems runs the base filter first and then hands each step's output
 * to the next. Most steps are Where calls, so the product-service checks on single items run only
 * when the caller enumerates the result. The SFC+ step is the exception: it calls ToList and so
 * fixes the list at that point. Each step decides from the central rack's article groups or
 * properties, and some also check the parent item's Id, whether to pass the sequence through or
 * drop certain folders or articles.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Switch;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
  internal class CatalogFilterScalanceX500 : CatalogFilterScalanceBase
  {
    /// <summary>
    /// Folder ids that are dropped from a ScalanceX500 listing when the central rack has no
    /// IsModular property.
    /// </summary>
    private readonly string[] _mediaModulesFolders =
    {
      "MediaModulesElectric",
      "MediaModulesOptical",
      "MediaModulesSlot"
    };

    private const string Accessories = "Accessories_Folder";

    private static IEnumerable<CatalogItem> FilterByKeyPlug(IProductService productService, IEnumerable<CatalogItem> catalogItems, Rack centralRack)
    {
      // This is the only step that accepts a null rack, and it then passes every item through; the
      // other helpers read centralRack.Mlfb directly.
      if (null != centralRack && productService.IsMemberOfArticleGroup(centralRack.Mlfb, "Layer3Integrated"))
      {
        return catalogItems.Where(item => item.Mlfb != "6GK5905-0PA00");
      }

      return catalogItems;
    }

    private static IEnumerable<CatalogItem> FilterByPowerSupply(IProductService productService, IEnumerable<CatalogItem> catalogItems, Rack centralRack)
    {
      // The article is kept only when SwitchHelper reports 24 V DC for the rack.
      if (!SwitchHelper.HasVoltageDc24Volt(productService, centralRack))
      {
        return catalogItems.Where(item => item.Mlfb != "6GK5598-1AA00-3AA0");
      }

      return catalogItems;
    }

    private static IEnumerable<CatalogItem> GetCatalogItemsNetworkCables(Rack centralRack, IEnumerable<CatalogItem> filteredCatalogItems, IProductService productService)
    {
      // Cables are kept only for racks in ScalanceWithNetworkCable; otherwise every item whose
      // article is in the Cable group is removed, checked per item as the result is enumerated.
      if (productService.IsMemberOfArticleGroup(centralRack.Mlfb, "ScalanceWithNetworkCable"))
      {
        return filteredCatalogItems;
      }

      return filteredCatalogItems.Where(item => !productService.IsMemberOfArticleGroup(item.Mlfb, "Cable"));
    }

    private static IEnumerable<CatalogItem> GetCatalogItemsWithoutAccessoryFolder(Rack centralRack, CatalogItem parentCatalogItem, IProductService productService, IEnumerable<CatalogItem> catalogFilteredNetworkCables)
    {
      if (parentCatalogItem.Id != "ScalanceX500")
      {
        return catalogFilteredNetworkCables;
      }

      var isL3 = productService.IsMemberOfArticleGroup(centralRack.Mlfb, "L3");
      // A null value means not modular, and any non-null value, whatever it holds, counts as
      // modular; GetCatalogItemsWithoutMediaModules uses the same test.
      var isNotModular = productService.GetArticlePropertyValue(centralRack.Mlfb, "IsModular") == null;
      var noScalanceWithNetworkCable = !productService.IsMemberOfArticleGroup(centralRack.Mlfb, "ScalanceWithNetworkCable");
      var doesHave24Volt = SwitchHelper.HasVoltageDc24Volt(productService, centralRack);

      // The accessories folder is hidden only when all four conditions hold, for example an L3,
      // non-modular rack without the network-cable group and without 24 V DC.
      if (isL3 && isNotModular && noScalanceWithNetworkCable && !doesHave24Volt)
      {
        return catalogFilteredNetworkCables.Where(catalogItem => catalogItem.Id != Accessories);
      }

      return catalogFilteredNetworkCables;
    }

    private static IEnumerable<CatalogItem> GetCatalogItemsWithoutKPlug(Rack centralRack, IEnumerable<CatalogItem> filteredCatalogItems, IProductService productService)
    {
      if (productService.IsMemberOfArticleGroup(centralRack.Mlfb, "L3"))
      {
        return filteredCatalogItems.Where(item => item.Mlfb != "6GK5905-0PA00");
      }

      return filteredCatalogItems;
    }

    private IEnumerable<CatalogItem> GetCatalogItemsWithoutMediaModules(Rack centralRack, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
    {
      if (productService.GetArticlePropertyValue(centralRack.Mlfb, "IsModular") != null)
      {
        return catalogList;
      }

      if (parentCatalogItem.Id == "ScalanceX500")
      {
        // Only these folder ids are removed, and articles stay, so a non-modular X500 listing
        // keeps everything except the media-module folders.
        return catalogList.Where(ci => !_mediaModulesFolders.Contains(ci.Id));
      }

      return catalogList;
    }

    private static IEnumerable<CatalogItem> GetCatalogItemsWithoutSfcPlusModules(Rack centralRack, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> filteredCatalogItems, IProductService productService)
    {
      if (productService.IsMemberOfArticleGroup(centralRack.Mlfb, "XR524"))
      {
        return filteredCatalogItems;
      }

      if (parentCatalogItem.Id == "ScalanceX500")
      {
        // This removes by position, not by id: the item at index 1 is dropped, so [A, B, C]
        // becomes [A, C]. Index 1 is counted after the media-module step, so running these steps
        // in another order would drop a different item.
        return filteredCatalogItems.Where((catalogItem, counter) => counter != 1).ToList();
      }

      return filteredCatalogItems;
    }

    internal override IEnumerable<CatalogItem> GetFilterCatalogItems(IEnumerable<CatalogItem> catalogList,
      Rack centralRack, CatalogItem parentCatalogItem, IProductService productService)
    {
      // The order of the steps matters because the SFC+ step removes by position; every other step
      // removes by id, article number or group.
      var filteredCatalogItems = base.GetFilterCatalogItems(catalogList, centralRack, parentCatalogItem, productService);
      var catalogFilteredMediaModules = GetCatalogItemsWithoutMediaModules(centralRack, parentCatalogItem, filteredCatalogItems, productService);
      var catalogFilteredSfcPlusModules = GetCatalogItemsWithoutSfcPlusModules(centralRack, parentCatalogItem, catalogFilteredMediaModules, productService);
      var catalogFilteredKeyPlug = GetCatalogItemsWithoutKPlug(centralRack, catalogFilteredSfcPlusModules, productService);
      var catalogFilteredNetworkCables = GetCatalogItemsNetworkCables(centralRack, catalogFilteredKeyPlug, productService);
      var catalogFilteredAccessories = GetCatalogItemsWithoutAccessoryFolder(centralRack, parentCatalogItem, productService, catalogFilteredNetworkCables);
      var catalogFilteredDualKeyPlug = FilterByKeyPlug(productService, catalogFilteredAccessories, centralRack);
      var catalogFilteredPowerSupply = FilterByPowerSupply(productService, catalogFilteredDualKeyPlug, centralRack);

      return FilterBy230VCable(productService, catalogFilteredPowerSupply, centralRack);
    }

    private IEnumerable<CatalogItem> FilterBy230VCable(IProductService productService,
      IEnumerable<CatalogItem> catalogItems, Rack centralRack)
    {
      // Racks outside ScalanceWithoutAcCable keep their cables here; for racks in that group,
      // every article in the Cable group is removed.
      if (!productService.IsMemberOfArticleGroup(centralRack.Mlfb, "ScalanceWithoutAcCable"))
      {
        return catalogItems;
      }

      return catalogItems.Where(item => !productService.IsMemberOfArticleGroup(item.Mlfb, "Cable"));
    }
  }
}
