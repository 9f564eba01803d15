/*
 * Answers questions about catalog items through an IProductService: collecting descendants,
 * reading per-item properties, spotting a fixed set of controller items, and walking up the parent
 * chain to a device family. Only the children query recurses, calling the service once per visited
 * item.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public static class CatalogItemHelper
    {
        #region Public methods

        /// <summary>
        /// Collects the descendants of the item's parent, not of the item itself. The result
        /// therefore holds the item, its siblings and all their subtrees. An item with no parent
        /// yields an empty sequence.
        /// </summary>
        public static IEnumerable<CatalogItem> GetChildren(IProductService productService, CatalogItem catalogItem)
        {
            var parent = catalogItem.ParentCatalogItem;
            
            if (null == parent)
                return Enumerable.Empty<CatalogItem>();

            return GetChildrenRecursive(productService, parent);
        }

        public static bool GetCompareable(string familyOrFolderName, IProductService productService)
        {
            return productService.GetPropertyValueById(familyOrFolderName, "Compareable", false).AsBool();
        }

        public static string GetFilterDataSource(CatalogItem catalogItem, IProductService productService)
        {
            if (!catalogItem.IsFilter)
                return null;

            return productService.GetPropertyValueById(catalogItem.Id, "DataSource", false).AsString();
        }

        public static string GetFilterType(CatalogItem catalogItem, IProductService productService)
        {
            if (!catalogItem.IsFilter)
                return null;

            return productService.GetPropertyValueById(catalogItem.Id, "FilterType", false).AsString();
        }

        public static bool IsSpecialDeviceTypeElement(CatalogItem catalogItem, string deviceFamily)
        {
            if (null == catalogItem)
                return false;

            if (string.IsNullOrEmpty(deviceFamily))
                return false;

            if (deviceFamily == "Controller")
            {
                if (catalogItem.Id == "ET200_SP"
                    || catalogItem.Id == "ET200_S"
                    || catalogItem.Id == "ET200_PRO")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks up from the item itself until it finds an item typed DeviceFamily. It returns a
        /// new DeviceFamily with that item's Id and Position, or null when the top is reached
        /// without one.
        /// </summary>
        public static DeviceFamily TryGetDeviceFamily(this CatalogItem catalogItem)
        {
            while (true)
            {
                if (null == catalogItem)
                    return null;

                if ("DeviceFamily" == catalogItem.CatalogItemType)
                    return new DeviceFamily(catalogItem.Id) { CatalogPosition = catalogItem.Position };

                catalogItem = catalogItem.ParentCatalogItem;
            }
        } 
        #endregion

        #region Private methods

        private static IEnumerable<CatalogItem> GetChildrenRecursive(IProductService productService, CatalogItem catalogItem)
        {
            var items = new List<CatalogItem>();

            // Direct children come first, then each child's subtree in turn, so children A and B
            // give A, B, A's descendants, B's descendants. The whole tree is loaded eagerly into
            // lists.
            var itemChildren = productService.GetCatalog(catalogItem.Source, catalogItem).ToList();

            items.AddRange(itemChildren);

            foreach (var itemChild in itemChildren)
            {
                items.AddRange(GetChildrenRecursive(productService, itemChild));
            }

            return items;
        }

        #endregion
    }
}
