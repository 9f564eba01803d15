/*
 * Decides whether a module may be plugged into a slot of one device by collecting the article
 * numbers that the product service's slot filter allows and checking the module's number against
 * them. CanPlugInto builds a root catalog node for the device, and GetFilteredMlfbs then walks the
 * filtered catalog tree depth-first, descending into each node that is not an article. The device,
 * product service and solution graph given to the constructor are reused for every filter query.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific
{
    public class CatalogFilterWrapper
    {
        private readonly Device _device;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        public CatalogFilterWrapper(IProductService productService, ISolutionGraph solutionGraph, Device device)
        {
            _productService = productService;
            _solutionGraph = solutionGraph;
            _device = device;
        }

        public bool CanPlugInto(Slot slot, Module module)
        {
            var rootCatalogItem = new CatalogItem(_device.DeviceTypeId, "", null, null, null) {Source = _device.ProductType};
            var devicesCatalogPosition = _productService.GetDeviceCatalogPosition(_device.DeviceTypeId);
            rootCatalogItem.Position = devicesCatalogPosition;
            // GetFilteredMlfbs yields lazily, so Contains stops querying the catalog as soon as
            // the module's number turns up.
            return GetFilteredMlfbs(slot, rootCatalogItem).Contains(module.Mlfb);
        }

        private IEnumerable<string> GetFilteredMlfbs(Slot slot, CatalogItem rootItem)
        {
            var filteredItems = _productService.GetFilteredItems(slot, _device, _solutionGraph, rootItem);
            foreach (var catalogItem in filteredItems)
            {
                if (catalogItem.IsArticle)
                {
                    yield return catalogItem.Mlfb;
                }
                else
                {
                    foreach (var mlfb in GetFilteredMlfbs(slot, catalogItem))
                    {
                        yield return mlfb;
                    }
                }
            }
        }
    }
}
