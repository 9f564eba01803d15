/*
 * Finds starter kit articles and their device types in the product catalog.
 * GetStarterKitCatalogItemsForDeviceType opens the catalog at the device family's position, and
 * GetCatalogItemsRecursive walks every level below it, collecting items. The remaining methods are
 * single lookups against the product service, keyed by article number, device type or catalog
 * node, using either the stock-only or the broader edition filter.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.StarterKits
{
    public static class StarterKitsHelper
    {
        public const string StarterKitsFolder = "StarterKits";

        /// <summary>
        /// Depth-first walk under catalogItem that appends to allArticles; it recurses into every
        /// returned item, articles included, and stops only where the service returns no children.
        /// </summary>
        private static void GetCatalogItemsRecursive(string deviceFamily, ICollection<CatalogItem> allArticles, CatalogItem catalogItem, IProductService productService)
        {
            var catalogItems = productService.GetCatalog(deviceFamily, catalogItem).ToList();
            foreach (var item in catalogItems)
            {
                // The test looks at the whole level, not at item: when at least one entry at this
                // level is an article, every entry at the level is added, including those that are
                // not articles.
                if (catalogItems.Any(d => d.IsArticle))
                {
                    allArticles.Add(item);
                }
                GetCatalogItemsRecursive(deviceFamily, allArticles, item, productService);
            }
        }

        public static IEnumerable<CatalogItem> GetStarterKitCatalogItemsForDeviceType(string deviceType, IProductService productService)
        {
            var deviceFamily = productService.GetDeviceFamily(deviceType);
            var rootCatalogItem = new CatalogItem(deviceType, null, null, null, null)
            {
                Position = deviceFamily.CatalogPosition
            };

            var catalogItems = productService.GetCatalog(deviceFamily.Name, rootCatalogItem).ToList();
            var allArticles = new List<CatalogItem>();
            foreach (var item in catalogItems)
            {
                if (catalogItems.Any(d => d.IsArticle))
                {
                    allArticles.Add(item);
                }
                GetCatalogItemsRecursive(deviceFamily.Name, allArticles, item, productService);
            }

            // The membership check is deferred and runs for each item every time the result is
            // enumerated.
            return allArticles.Where(item => productService.IsMemberOfDeviceType(item.Id, deviceType));
        }

        public static IEnumerable<string> GetStarterKitDeviceTypeArticles(IProductService productService, string starterKitDeviceType)
        {
            return productService.GetArticlesForDeviceType(starterKitDeviceType, false, EditionsFilterMode.ProductionOnlyForStock, false);
        }

        public static IEnumerable<CatalogItem> GetStarterKits(string deviceFamily, CatalogItem catalogItem, IProductService productService)
        {
            return productService.GetCatalog(deviceFamily, catalogItem);
        }

        public static string GetStarterKitsArticleDeviceType(IProductService productService, Article article)
        {
            var deviceType = productService.GetDeviceTypesForArticle(article.Mlfb, EditionsFilterMode.ProductionOnlyForStock).FirstOrDefault();
            // Null when the article has no device type in stock production.
            return deviceType?.Name;
        }

        public static DeviceType GetStarterKitsDeviceType(DeviceFamily deviceFamily, CatalogItem catalogItem, IProductService productService)
        {
            DeviceType deviceType = null;
            var starterKits = GetStarterKits(deviceFamily.Name, catalogItem, productService).ToList();
            // An empty catalog level leaves the result null.
            if (starterKits.Any())
            {
                var firstArticleOrDeviceType = starterKits.First();
                // The first entry is treated as a device type when its Id matches a stock
                // production device type name; otherwise it is treated as an article and its first
                // device type is taken, and First throws when that article has none.
                if (productService.GetAllDeviceTypes(EditionsFilterMode.ProductionOnlyForStock).Any(d => d.Name == firstArticleOrDeviceType.Id))
                {
                    deviceType = new DeviceType(firstArticleOrDeviceType.Id, deviceFamily);
                }
                else
                {
                    deviceType = productService.GetDeviceTypesForArticle(firstArticleOrDeviceType.Mlfb, EditionsFilterMode.ProductionAndLifeCycleAndRepairAndOnlyForSales).First();
                }
            }
            return deviceType;
        }

        public static IEnumerable<ValueWithUnit> GetStarterKitsDeviceTypes(IProductService productService, string deviceType)
        {
            // Null or empty input returns null, not an empty sequence.
            if (string.IsNullOrEmpty(deviceType)) return null;

            const string DeviceTypeFilter = "StarterKitsDeviceType";
            return productService.GetArticlePropertyValues(deviceType, DeviceTypeFilter);
        }

        public static bool IsStarterKit(string mlfb, IProductService productService)
        {
            const string GroupKeyIsStarterKit = "StarterKit";

            if (string.IsNullOrEmpty(mlfb)) return false;

            return productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsStarterKit);
        }

        public static bool IsStarterKitAvailable(IProductService productService, INonPersistentProductService nonPersistentProductService, string mlfb)
        {
            // An empty number counts as available here, the opposite of IsStarterKit, which
            // returns false for it.
            if (string.IsNullOrEmpty(mlfb)) return true;

            return nonPersistentProductService.IsProductAvailable(mlfb);
        }
    }
}
