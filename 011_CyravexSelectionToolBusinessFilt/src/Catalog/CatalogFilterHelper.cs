using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Checks shared by the catalog filters: where a catalog item sits in the catalog tree, what
    /// its folder holds and what the slot before the current one holds.
    /// </summary>
    internal static class CatalogFilterHelper
    {
        /// <summary>
        /// True when the item itself or one of its parent folders has the given id, so a folder and
        /// everything below it match. A null item matches nothing.
        /// </summary>
        public static bool CheckCatalogItemsForId(this CatalogItem catalogItem, string id)
        {
            for (var item = catalogItem; item != null; item = item.ParentCatalogItem)
            {
                if (item.Id == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the slot to the left holds no module. The first slot of a rack has no
        /// predecessor and gives false.
        /// </summary>
        public static bool PredecessorSlotIsEmpty(this Slot slot, ISolutionGraph solutionGraph)
        {
            var predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, slot, false);
            return predecessorSlot != null && SlotHelper.GetModule(solutionGraph, predecessorSlot) == null;
        }

        /// <summary>
        /// The article groups of the module in the slot; empty when the slot holds no module.
        /// </summary>
        public static IEnumerable<string> GetModuleArticleGroups(this Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            var module = SlotHelper.GetModule(solutionGraph, slot);
            return module == null ? Enumerable.Empty<string>() : productService.GetArticleGroupNames(module.Mlfb);
        }

        /// <summary>
        /// Walks up the parent chain to the topmost folder below the device type or family nodes,
        /// or below <paramref name="stopItem"/> when one is given. An item without parent is its own
        /// top parent.
        /// </summary>
        public static CatalogItem GetTopParentWithoutDevice(this CatalogItem catalogItem, CatalogItem stopItem)
        {
            var item = catalogItem;
            while (item.ParentCatalogItem != null && item.ParentCatalogItem != stopItem
                   && !item.ParentCatalogItem.IsDeviceType && !item.ParentCatalogItem.IsDeviceFamily)
            {
                item = item.ParentCatalogItem;
            }

            return item;
        }

        /// <summary>
        /// True when at least one direct child of the folder in the device's catalog passes the
        /// predicate.
        /// </summary>
        public static bool HasCatalogFolderValidChildren(this CatalogItem catalogItem, Device device, ISolutionGraph solutionGraph, Slot slot,
            IProductService productService, Func<CatalogItem, bool> predicate)
        {
            return productService.GetCatalog(device.DeviceTypeId, catalogItem).Any(predicate);
        }

        /// <summary>
        /// True when another article in the same folder passes the predicate.
        /// </summary>
        public static bool HasSiblingItems(CatalogItem catalogItem, Device device, IProductService productService, Func<CatalogItem, bool> predicate)
        {
            return productService.GetCatalog(device.DeviceTypeId, catalogItem.ParentCatalogItem)
                .Where(item => item.IsArticle && item.Id != catalogItem.Id)
                .Any(predicate);
        }

        /// <summary>
        /// Hides failsafe articles on a device whose "Failsafe" setting is Standard (also when it is
        /// missing). Folders and every article on a StandardAndFailsafe device pass.
        /// </summary>
        public static bool CheckFailsafe(CatalogItem catalogItem, Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                return true;
            }

            var failsafe = solutionGraph.GetDevice(slot).GetProperty("Failsafe") as string;
            if (failsafe == DeviceProperties.Values.Failsafe.StandardAndFailsafe)
            {
                return true;
            }

            return !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, ArticleProperties.Values.ArticleGroup.Failsafe);
        }

        /// <summary>
        /// Greys the item out with the text id that tells the user why.
        /// </summary>
        public static void DisableCatalogItem(CatalogItem catalogItem, string textId)
        {
            catalogItem.IsEnabled = false;
            catalogItem.IsEnabledTextId = textId;
        }

        public static bool IsCatalogItemOfGroup(CatalogItem catalogItem, string articleGroup, IProductService productService)
        {
            return productService.IsMemberOfArticleGroup(catalogItem.Mlfb, articleGroup);
        }

        public static bool IsCatalogItemOfGroups(CatalogItem catalogItem, IEnumerable<string> articleGroups, IProductService productService)
        {
            return articleGroups.Any(articleGroup => productService.IsMemberOfArticleGroup(catalogItem.Mlfb, articleGroup));
        }

        /// <summary>
        /// On a device with configuration control, articles whose ConfigurationControl property
        /// says they do not support it are left out. Articles without the property pass.
        /// </summary>
        public static bool CheckCatalogItemForConfigurationControlSupport(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (!GraphPropertiesHelper.GetBooleanPropery(device, DeviceProperties.Keys.ConfigurationControl))
            {
                return true;
            }

            var support = productService.GetArticlePropertyValue(catalogItem.Mlfb, ArticleProperties.Keys.ConfigurationControl);
            return support.IsNull || support.AsBool();
        }

        /// <summary>
        /// On a device made by the sizer with a basis CPU, only articles whose order number starts
        /// with that CPU's number pass; dots and hyphens are ignored.
        /// </summary>
        public static bool CheckCatalogItemForSizerCpuMlfb(Device device, CatalogItem catalogItem, IProductService productService)
        {
            var sizerCpuMlfb = GraphPropertiesHelper.GetStringPropery(device, DeviceProperties.Keys.SizerBasisCpuMlfb);
            if (string.IsNullOrEmpty(sizerCpuMlfb))
            {
                return true;
            }

            Func<string, string> plain = mlfb => mlfb.Replace(".", string.Empty).Replace("-", string.Empty);
            return plain(catalogItem.Mlfb).StartsWith(plain(sizerCpuMlfb), StringComparison.Ordinal);
        }
    }
}
