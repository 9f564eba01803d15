/*
 * Maps a catalog item to its view model type by matching the item's CatalogItemType string against
 * a fixed set of names. Folder items are further split by Id: two Ids get dedicated view models
 * and every other Id gets a plain folder. Any type outside the listed names throws rather than
 * falling back to a generic view model.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels
{
    /// <summary>
    /// Creates the view models of catalog items
    /// </summary>
    internal static class ViewModelFactory
    {
        /// <summary>
        /// Gets the view model matching the type of the catalog item
        /// </summary>
        /// <param name="catalogItem">Specifies the catalog item</param>
        /// <param name="metaInfos">Specifies the catalog meta infos</param>
        /// <returns>The view model of the catalog item</returns>
        public static CatalogItemViewModel GetInstance(CatalogItem catalogItem, CatalogMetaInfos metaInfos)
        {
            // Both arguments are checked before the switch, so every constructor below receives
            // non-null values.
            if (catalogItem == null)
            {
                throw new ArgumentNullException("catalogItem");
            }
            if (metaInfos == null)
            {
                throw new ArgumentNullException("metaInfos");
            }

            // Matching is exact and case-sensitive, so "article" would reach the default branch
            // and throw.
            switch (catalogItem.CatalogItemType)
            {
                case "DeviceFamily":
                    return new DeviceFamilyViewModel(catalogItem, metaInfos);
                case "DeviceFamilies":
                    return new DeviceFamilesViewModel(catalogItem, metaInfos);
                case "Grouping":
                    // Unlike the other cases, Grouping passes an extra argument, always true here.
                    return new GroupingViewModel(catalogItem, metaInfos, true);
                case "Article":
                    return new ArticleViewModel(catalogItem, metaInfos);
                case "DeviceType":
                    return new DeviceTypeViewModel(catalogItem, metaInfos);
                case "Filter":
                    return new FilterViewModel(catalogItem, metaInfos);
                case "Folder":
                    // For example, a "Folder" item with Id "SIPLUS" yields a SiplusViewModel,
                    // while a "Folder" with Id "Tools" yields a plain FolderViewModel.
                    switch (catalogItem.Id)
                    {
                        case "StarterKits":
                            return new StarterKitsViewModel(catalogItem, metaInfos);
                        case "SIPLUS":
                            return new SiplusViewModel(catalogItem, metaInfos);
                        default:
                            return new FolderViewModel(catalogItem, metaInfos);
                    }
                case "Command":
                    return new CommandViewModel(catalogItem, metaInfos);
                default:
                    // The exception carries the offending type value, both as the actual value and
                    // inside the message.
                    throw new ArgumentOutOfRangeException(
                        "CatalogItemType",
                        catalogItem.CatalogItemType,
                        string.Format("Invalied value of catalog item type (VALUE: {0})", catalogItem.CatalogItemType));
            }
        }
    }
}
