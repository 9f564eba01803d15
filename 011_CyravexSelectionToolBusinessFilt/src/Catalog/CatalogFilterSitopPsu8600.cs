/*
 * Decides which folders can be chosen for a SITOP PSU8600 slot from the slot's position in the
 * rack. At position 0 the main-modules folder is the only folder kept. At any other position that
 * folder is removed and the other folders stay. Articles always pass through.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
  internal class CatalogFilterSitopPsu8600 : ICatalogFilter
  {
    private const string SitopPsu8600MainModules = "SitopPSU8600MainModules";

    public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph,
      CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
    {
      // Slot positions start at 0, so position 0 means the first slot in the rack.
      var isFirstMainModule = slot.SlotPositionInRack == 0;
      var filteredCatalog = new List<CatalogItem>();

      foreach (var catalogItem in catalogList)
      {
        if (!catalogItem.IsArticle)
        {
          var isMainModuleFolder = catalogItem.Id == SitopPsu8600MainModules;
          // For example, at position 0 a folder with another id is skipped, and at position 2 the
          // SitopPSU8600MainModules folder is skipped.
          if ((isFirstMainModule && !isMainModuleFolder) || (!isFirstMainModule && isMainModuleFolder))
            continue;
        }

        filteredCatalog.Add(catalogItem);
      }

      return filteredCatalog;
    }
  }
}
