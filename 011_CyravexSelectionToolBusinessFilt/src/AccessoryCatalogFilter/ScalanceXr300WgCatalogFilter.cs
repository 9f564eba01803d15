/*
 * Narrows the accessory catalog for one device according to which module article the device holds.
 * The device's modules come from DeviceHelper and are matched by Mlfb. If the first known Mlfb is
 * present, only "Cable" group items stay below the root. Failing that, if the second Mlfb is
 * present, only "Powermodule" group items stay. With neither, every item passes, and items under
 * the root node (Position "0") are never filtered.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
    {
    class ScalanceXr300WgCatalogFilter : IAccessoryCatalogFilter
        {
        private readonly Device _device;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        public ScalanceXr300WgCatalogFilter(IProductService productService, ISolutionGraph solutionGraph,
            Device device)
            {
            _productService = productService;
            _solutionGraph = solutionGraph;
            _device = device;
            }


        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
            {
            // The first match wins, so a device holding both Mlfbs gets the cable filter. The
            // module list is fetched again for the second check.
            if (DeviceHelper.GetArticles<Module>(_solutionGraph, _device, false).Select(x => x.Mlfb).Contains("6GK5324-0BA00-3AR3"))
                {
                return FilterOnlyCable(parent, items);
                }

            if (DeviceHelper.GetArticles<Module>(_solutionGraph, _device, false).Select(x => x.Mlfb).Contains("6GK5324-0BA00-2AR3"))
                {
                return FilterOnlyPs(parent, items);
                }

            return items;
            }

        /// <summary>
        /// Root items (Position "0") pass untouched. The Where is deferred, so the product service
        /// is queried only when the caller enumerates the result.
        /// </summary>
        IEnumerable<CatalogItem> FilterOnlyPs(CatalogItem parent, IEnumerable<CatalogItem> items)
            {
            if (parent.Position == "0")
                {
                return items;
                }

            return items.Where(item => _productService.IsMemberOfArticleGroup(item.Mlfb, "Powermodule"));
            }

        /// <summary>
        /// Same root rule as FilterOnlyPs, but below the root it keeps only members of the "Cable"
        /// article group.
        /// </summary>
        IEnumerable<CatalogItem> FilterOnlyCable(CatalogItem parent, IEnumerable<CatalogItem> items)

            {
            if (parent.Position == "0")
                {
                return items;
                }

            return items.Where(item => _productService.IsMemberOfArticleGroup(item.Mlfb, "Cable"));
            }
        }
    }
