using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Filters.Helper;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Implements the filter for logo! items.
    /// </summary>
    public class CatalogFilterLogo : ICatalogFilter
    {
        private IProductService _productService;
        /// <summary>
        /// Resolved lazily from the service locator on first access and cached; GetFilterItems uses
        /// the productService parameter instead.
        /// </summary>
        protected IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());
        /// <summary>
        /// Filters the given <paramref name="catalogList"/> by the temperature limits of the device.
        /// </summary>
        /// <param name="slot">This parameter will be ignored.</param>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">This parameter will be ignored.</param>
        /// <param name="parentCatalogItem">This parameter will be ignored.</param>
        /// <param name="catalogList">The catalog list.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>All catalog items, which match by their temperature range to the temperature limits of the device.</returns>
        public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (productService == null)
            {
                throw new ArgumentNullException(nameof(productService));
            }

            List<CatalogItem> items = new List<CatalogItem>();

            foreach (CatalogItem catalogItem in catalogList)
            {
                // If roducts have no TemperatureLimits, we don't want to see them.
                if (catalogItem.IsArticle)
                {
                    if (FilterHelperSiplus.CheckAndSkipItemWithNoTemperatureAndLimits(catalogItem, productService, device))
                    {
                        continue;
                    }
                }

                //If Groups, Mounting Things and command things were visible, they got loaded lazy and some of them could get visible after they had been claculated as packtable.
                if (catalogItem.IsArticle == false && catalogItem.IsCommand == false)
                {
                    // Folders that hold no child with temperature data are skipped
                    // here.
                    if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => !FilterHelperSiplus.CheckAndSkipItemWithNoTemperatureAndLimits(item, productService, device)))
                    {
                        continue;
                    }
                }

                // for products we use SIPLUS specific filter:
                if (!catalogItem.IsArticle || FilterHelperSiplus.CheckEnvironmentalTemperatureInstallationLimits(device, catalogItem, productService))
                {
                    //It they also have no valid children, they should also not be visible.
                    //If Groups, Mounting Things and command things were visible, they got loaded lazy and some of them could get visible after they had been calculated as packable.
                    if (catalogItem.IsArticle == false)
                    {
                        // A folder stays only if at least one child satisfies the environmental
                        // installation limits.
                        if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => FilterHelperSiplus.CheckEnvironmentalTemperatureInstallationLimits(device, item, productService)))
                        {
                            continue;
                        }
                    }

                    // Articles are tested again against the device's temperature range; folders
                    // pass straight through.
                    if (!catalogItem.IsArticle || FilterHelperSiplus.CheckArticleTemperature(device, catalogItem, productService))
                    {
                        //It they also have no valid children, they should also not be visible.
                        //If Groups, Mounting Things and command things were visible, they got loaded lazy and some of them could get visible after they had been claculated as packtable
                        if (catalogItem.IsArticle == false && catalogItem.IsCommand == false)
                        {
                            // Command items are exempt from this child check but were still
                            // subject to the one above.
                            if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
                            {
                                continue;
                            }
                        }

                        items.Add(catalogItem);
                    }
                }
            }

            return items;
        }
    }
}
