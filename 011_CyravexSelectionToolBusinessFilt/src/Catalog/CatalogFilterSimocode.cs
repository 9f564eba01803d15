/*
 * Returns every catalog item for a SIMOCODE device but changes whether addressing-plug articles
 * are enabled. It enables them when a module from the Profibus article group is plugged into the
 * device's racks. Otherwise it disables them and sets a disabled text id. The items are changed in
 * place. Group lookups use a product service fetched from the ServiceLocator on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
  internal class CatalogFilterSimocode : ICatalogFilter
  {
    private IProductService _productService;
    private const string CatalogDisabledAddressingPlug = "CatalogDisabled.IndustrialControl.AddressingPlugDisabled";

    /// <summary>
    /// The service is resolved once, on first access, and cached in _productService.
    /// </summary>
    protected IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());

    public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
    {
      if (null == device)
      {
        throw new ArgumentNullException(nameof(device));
      }

      if (null == productService)
      {
        throw new ArgumentNullException(nameof(productService));
      }

      // True as soon as any module in the Profibus article group is plugged into the device's
      // racks.
      var usedPbModuleHasAddressingPlug = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Profibus", solutionGraph, ProductService).Any();
      var filteredCatalogList = new List<CatalogItem>();

      foreach (var catalogItem in catalogList)
      {
        var isAddressingPlug = ProductService.IsMemberOfArticleGroup(catalogItem.Mlfb, "AddressingPlug");
        // Items that are not addressing plugs keep their IsEnabled state and are still added, so
        // the output always has the same length as the input.
        if(isAddressingPlug && usedPbModuleHasAddressingPlug)
        {
          catalogItem.IsEnabled = true;
        }
        else if (isAddressingPlug)
        {
          catalogItem.IsEnabled = false;
          catalogItem.IsEnabledTextId = CatalogDisabledAddressingPlug;
        }
        filteredCatalogList.Add(catalogItem);
      }
      return filteredCatalogList;
    }
  }
}
