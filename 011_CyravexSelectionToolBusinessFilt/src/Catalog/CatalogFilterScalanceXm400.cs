/*
 * Filters the catalog for SCALANCE XM400 devices. GetFilterItems finds the device's central rack
 * and drops folders that have nothing in them. Two rack article numbers skip the base filter and
 * keep the STP and SCP media-module folders. Every other rack loses both folders and goes through
 * the base filter. All paths finish by removing one article when the rack counts as L3.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
  internal class CatalogFilterScalanceXm400 : CatalogFilterScalanceBase
  {
    private const string MediaModulesStp = "MediaModulesStp";
    private const string MediaModulesScp = "MediaModulesScp";

    public override IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph,
      CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
    {
      // The third argument passed to GetRacks is false, and only the first rack whose RackType is
      // "Central" is used; the result may be null.
      var centralRack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault(rack => rack.RackType == "Central");

      // This Where is lazy, so IsEmptyFolder calls GetCatalog for each folder only when the
      // sequence is enumerated.
      catalogList = catalogList.Where(item => !IsEmptyFolder(device, item, productService));

      if (null != centralRack)
      {
        if (centralRack.Mlfb == "6GK5408-4GP00-2AM2" || centralRack.Mlfb == "6GK5408-4GQ00-2AM2")
        {
          // Both numbers skip the base filter, but only the second is also L3 in IsRackL3, so only
          // that rack then loses 6GK5904-0PA00.
          return GetFilteredCatalogList(catalogList, centralRack);
        }
      }

      // The new List enumerates the sequence once, so the empty-folder checks run here, before the
      // base filter.
      var modifiedCatalogList = new List<CatalogItem>(catalogList
        .Where(catalogItem => catalogItem.Id != MediaModulesStp && catalogItem.Id != MediaModulesScp));

      return GetFilteredCatalogList(
        base.GetFilterCatalogItems(modifiedCatalogList, centralRack, parentCatalogItem, productService), centralRack);
    }

    private static IEnumerable<CatalogItem> GetFilteredCatalogList(IEnumerable<CatalogItem> catalogList, Rack centralRack)
    {
      // Without a central rack there is no L3 rule to apply, so the list is returned as is.
      if (centralRack == null || !IsRackL3(centralRack))
      {
        return catalogList;
      }

      return catalogList.Where(item => item.Mlfb != "6GK5904-0PA00");
    }

    private static bool IsEmptyFolder(Device device, CatalogItem catalogItem, IProductService productService)
    {
      // Articles are never treated as empty; a folder counts as empty when GetCatalog returns no
      // items for the device type.
      if (catalogItem.IsArticle)
        return false;

      var itemsInCatalogItem = productService.GetCatalog(device.DeviceTypeId, catalogItem);
      return !itemsInCatalogItem.Any();
    }

    private static bool IsRackL3(IArticle centralRack)
    {
      // Exactly three article numbers count as L3, compared exactly as strings.
      if (centralRack.Mlfb == "6GK5408-8GR00-2AM2")
      {
        return true;
      }

      if (centralRack.Mlfb == "6GK5416-4GR00-2AM2")
      {
        return true;
      }

      return centralRack.Mlfb == "6GK5408-4GQ00-2AM2";
    }
  }
}
