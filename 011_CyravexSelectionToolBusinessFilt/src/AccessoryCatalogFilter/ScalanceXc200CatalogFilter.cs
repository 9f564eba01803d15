/*
 * Filters the accessory catalog shown for a device. Each class implements IAccessoryCatalogFilter,
 * and each GetFilteredItems returns a subset of the given items based on what the device already
 * holds in the solution graph. The filters first look up the device's rack, modules or articles
 * through ISolutionGraph and classify them through IProductService article groups, property values
 * or article text. They then drop catalog items by Id or by article group. The parent argument is
 * never read. Device lookups run at call time, while most per-item checks run lazily when the
 * caller enumerates the result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
{
    /// <summary>
    /// Hides the MediaModulesSfp folder unless the device's first rack belongs to the
    /// pluggable-modules article group. All other items pass unchanged.
    /// </summary>
    internal class ScalanceXc200CatalogFilter : IAccessoryCatalogFilter
    {
        private const string MediaModulesSfpFolder = "MediaModulesSfp";
        private const string ScalanceXc200WithPlugableModulesArticleGroup = "ScalanceXc200WithPlugableModules";

        private readonly Device _device;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        public ScalanceXc200CatalogFilter(IProductService productService, ISolutionGraph solutionGraph, Device device)
        {
            _productService = productService;
            _solutionGraph = solutionGraph;
            _device = device;
        }

        /// <summary>
        /// Returns true for every item except the matching folder. For that folder, it returns true
        /// only when a rack exists and the rack's Mlfb is in the group, so a device with no rack
        /// loses the folder.
        /// </summary>
        bool CheckForPlugableModulesFolder(Rack rack, CatalogItem catalogItem, IProductService productService)
        {
            if (catalogItem.IsFolder && catalogItem.Id == MediaModulesSfpFolder)
            {
                if (rack == null)
                    return false;

                if (productService.IsMemberOfArticleGroup(rack.Mlfb, ScalanceXc200WithPlugableModulesArticleGroup))
                    return true;

                return false;
            }
            return true;
        }

        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
        {
            // Only the first rack counts, and it is fetched once per call rather than once per
            // item. It is null when the device has no rack.
            var rack = _solutionGraph.GetRacks(_device).FirstOrDefault();
            items = items.Where(item => CheckForPlugableModulesFolder(rack, item, _productService));

            return items;
        }
    }

    /// <summary>
    /// Removes the ExtensionUnits and ControlElements entries whatever the device. Every other Id
    /// passes, including a null Id.
    /// </summary>
    internal class ControlElementsAccessoryCatalogFilter : IAccessoryCatalogFilter
    {
        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
        {
            return items.Where(catalogItem => catalogItem.Id != "ExtensionUnits" && catalogItem.Id != "ControlElements");
        }
    }

    /// <summary>
    /// Keeps every article plus four named folders and drops any other non-article item. The shared
    /// helper then decides which of the two network-security folders survive.
    /// </summary>
    internal class NetworkSecurityAccessoryCatalogFilter : IAccessoryCatalogFilter
    {
        private readonly Device _device;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        public NetworkSecurityAccessoryCatalogFilter(Device device, IProductService productService,
            ISolutionGraph solutionGraph)
        {
            _device = device;
            _productService = productService;
            _solutionGraph = solutionGraph;
        }

        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
        {
            // ToList fixes the pre-filtered set before the helper runs its own queries over it.
            var newItems = items.Where(ci => ci.IsArticle || ci.Id == "Antennas"
                                             || ci.Id == "AntennaCables"
                                             || ci.Id == "NetworkSecuritySimpleAccessory"
                                             || ci.Id == "NetworkSecurityScalanceMAcessory")
                .ToList();

            return ScalanceAccessoryFilterHelper.FilterScalanceCatalogItems(_productService, _solutionGraph, _device,
                newItems);
        }
    }

    /// <summary>
    /// Decides which network-security folders to show from the device's first article.
    /// </summary>
    public static class ScalanceAccessoryFilterHelper
    {
        public static IEnumerable<CatalogItem> FilterScalanceCatalogItems(IProductService productService,
            ISolutionGraph solutionGraph, Device device,
            IEnumerable<CatalogItem> items)
        {
            // If the device has no article, or its first article has a null Mlfb, items are
            // returned unchanged and both folders stay.
            var scalanceMlfb = GetScalanceMlfb(solutionGraph, device);
            if (scalanceMlfb == null)
                return items;

            // Example: an article in the ScalanceS group whose text lacks "S615" keeps the
            // simple-accessory folder. An article whose text contains "S615" is never treated as S
            // but always as M, so it loses the simple folder and keeps the M folder.
            var filteredItems = IsScalanceS(productService, device, scalanceMlfb)
                ? items
                : items.Where(
                    p => p.Id != "NetworkSecuritySimpleAccessory");

            if (!IsScalanceM(productService, device, scalanceMlfb))
                return filteredItems.Where(
                    p => p.Id != "NetworkSecurityScalanceMAcessory");

            return filteredItems;
        }

        private static string GetScalanceMlfb(ISolutionGraph solutionGraph, Device device)
        {
            // Only the first article returned by the graph is used.
            return solutionGraph.GetArticles<Article>(device).FirstOrDefault()?.Mlfb;
        }

        private static bool IsScalanceM(IProductService productService, Device device, string scalanceMlfb)
        {
            // Short-circuits, so the article text, looked up with the current culture and the
            // device type id, is fetched only when the group check fails.
            return productService.IsMemberOfArticleGroup(scalanceMlfb, "ScalanceM") ||
                   productService.GetArticleText(scalanceMlfb, System.Globalization.CultureInfo.CurrentCulture,
                       device.DeviceTypeId).Contains("S615");
        }

        private static bool IsScalanceS(IProductService productService, Device device, string scalanceMlfb)
        {
            // The text is fetched only when the group check succeeds, and it then must not contain
            // "S615".
            return productService.IsMemberOfArticleGroup(scalanceMlfb, "ScalanceS") &&
                   !productService.GetArticleText(scalanceMlfb, System.Globalization.CultureInfo.CurrentCulture,
                       device.DeviceTypeId).Contains("S615");
        }
    }

    /// <summary>
    /// Shows either power-module articles or all other articles, depending on the voltage type of
    /// the device's first module in the Switch group.
    /// </summary>
    internal class ScalanceXr100WgCatalogFilter : IAccessoryCatalogFilter
    {
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;
        private readonly Device _device;

        public ScalanceXr100WgCatalogFilter(IProductService productService, ISolutionGraph solutionGraph, Device device)
        {
            _productService = productService;
            _solutionGraph = solutionGraph;
            _device = device;
        }

        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
        {
            var module = _solutionGraph.GetModules(_device)
                .FirstOrDefault(item => _productService.IsMemberOfArticleGroup(item.Mlfb, "Switch"));

            // With no switch module, or no VoltageType value, nothing is filtered.
            if (module == null) return items;

            var value = _productService.GetArticlePropertyValue(module.Mlfb, "VoltageType");
            if (value.IsNull)
                return items;

            // Exact, case-sensitive match on "DC". Folders are kept in both branches, and items
            // that are neither folder nor article are dropped. With DC only power-module articles
            // remain; otherwise only non-power-module articles remain.
            if (value.AsString((System.Globalization.CultureInfo)null, false).Equals("DC"))
            {
                return items.Where(item => item.IsFolder || (item.IsArticle && _productService.IsMemberOfArticleGroup(item.Mlfb, "Powermodule")));
            }
            return items.Where(item => item.IsFolder || (item.IsArticle && !_productService.IsMemberOfArticleGroup(item.Mlfb, "Powermodule")));
        }
    }

    /// <summary>
    /// Removes bus adapters depending on which articles and modules the device contains.
    /// </summary>
    internal class ScalanceXf200CatalogFilter : IAccessoryCatalogFilter
    {
        private readonly Device _device;
        private readonly ISolutionGraph _solutionGraph;
        
        public ScalanceXf200CatalogFilter(ISolutionGraph solutionGraph, Device device)
        {
            _solutionGraph = solutionGraph;
            _device = device;
        }

        /// <summary>
        /// True if any article of the device has one of the two fixed Mlfb values.
        /// </summary>
        bool CheckForXf2013POrXF2022P(IEnumerable<Article> articles)
        {
            return articles.Any(
                article => article.Mlfb == "6GK5201-3BH00-2BD2" || article.Mlfb == "6GK5202-2BH00-2BD2");
        }

        /// <summary>
        /// Removes only items whose Id is exactly BusAdapter.
        /// </summary>
        IEnumerable<CatalogItem> FilterAllBusAdapter(IEnumerable<CatalogItem> items)
        {
            return
                items.Where(
                    item =>
                        item.Id != "BusAdapter");
        }

        /// <summary>
        /// Applies only when the device's first module has one of two fixed Mlfb values. Otherwise
        /// items are returned unchanged.
        /// </summary>
        IEnumerable<CatalogItem> FilterLcBusAdapters(IEnumerable<CatalogItem> items)
        {
            var mlfb = _solutionGraph.GetModules(_device).FirstOrDefault()?.Mlfb;
            if (mlfb != "6GK5204-2AA00-2GF2"
                && mlfb != "6GK5204-2AA00-2BD2")
                return items;

            // This class holds no product service, so one is resolved from the service locator
            // each time this point is reached.
            var productService = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<IProductService>();

            // Drops every item in the BusAdapterLc article group and keeps the rest.
            return items.Where((x) => !productService.IsMemberOfArticleGroup(x.Mlfb, "BusAdapterLc"));
        }

        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
        {
            // get all articles of the device
            var theArticles = _solutionGraph.GetArticles<Article>(_device);

            // The article check takes precedence: when it matches, all BusAdapter items go and the
            // LC check is skipped.
            if (CheckForXf2013POrXF2022P(theArticles))
                return FilterAllBusAdapter(items);

            return FilterLcBusAdapters(items);
        }
    }
}
