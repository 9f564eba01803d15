/*
 * Turns a grouping collection, a selected index, a filter presenter, search text and an output
 * list into the catalog items to display. Convert takes the children of the selected grouping and
 * keeps device type, article and folder items. It then narrows them by the filter's target ids,
 * adding optional performances to matches, and after that by search text. Separately, it refills
 * the fifth value with the type-filtered items plus their Siplus sub catalog children, narrowed
 * only by search text. Siplus sub catalogs are loaded on demand during both steps, so a conversion
 * can trigger catalog loading.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Converters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    using Business.SelectionTool.Model;

    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters;
    using Cyravex.Collections;
    using Cyravex.Collections.Generic;

    internal class CatalogItemsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Uses the first filter item whose target id matches this item. Each of its performances
        /// becomes a PerformanceViewModel for a new article CatalogItem keyed by the article's Mlfb
        /// and parented to this item. Its position is this item's position plus ".0", e.g. "4"
        /// gives "4.0".
        /// </summary>
        private static void AddOptionalPerformances(CatalogItemViewModel catalogItem, IEnumerable<CatalogFilterItem> filterItems)
        {
            if (catalogItem == null)
            {
                throw new ArgumentNullException("catalogItem");
            }

            var optionalPerformances = filterItems.FirstOrDefault(filter => filter.TargetCatalogItem.Id == catalogItem.CatalogItem.Id);
            if (optionalPerformances == null || !optionalPerformances.PerformanceInformations.Any())
            {
                return;
            }

            catalogItem.Performances.AddRange(optionalPerformances.PerformanceInformations.Select(
                performance =>
                    new PerformanceViewModel(performance, new CatalogItem(performance.Article.Mlfb, null, null, "Article", catalogItem.CatalogItem) { Position = $"{catalogItem.CatalogItem.Position}.0" }, catalogItem.MetaInfos)));
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The multi-binding must supply exactly five values in this order: groupings, selected
            // index, filter presenter, search text, list to refill.
            if (5 != values.Length)
            {
                throw new ArgumentException($"parameter '{"values"}' needs at least {5} values");
            }

            var catalogItems = GetCatalogItems(values[0], values[1]).ToList();
            if (!catalogItems.Any())
            {
                // Returning here means the fifth value is never touched, so that list keeps its
                // previous contents.
                return new List<CatalogItemViewModel>();
            }

            // Converter berechnet finale Einträge
            var itemsFilteredByCatalogItemType = FilterByCatalogItemType(catalogItems).ToList();
            var itemsFilteredByFilter = FilterByFilter(itemsFilteredByCatalogItemType, values[2]);
            // ToList fixes the result now, so the Siplus children that LoadFilterBaseCatalogItems
            // later appends to itemsFilteredByCatalogItemType do not reach it.
            var resultList = FilterBySearchInput(itemsFilteredByFilter.ToList(), values[3]?.ToString()).ToList();

            var filterBaseCatalogItems = values[4] as IList<CatalogItemViewModel>;
            if (filterBaseCatalogItems != null)
            {
                LoadFilterBaseCatalogItems(filterBaseCatalogItems, itemsFilteredByCatalogItemType, values[3]?.ToString());
            }

            return resultList;
        }

        /// <summary>
        /// Refills the caller's list in place. It also appends the Siplus children to
        /// sourceCollection, which modifies the caller's list.
        /// </summary>
        private void LoadFilterBaseCatalogItems(IList<CatalogItemViewModel> filterBaseCatalogItems, List<CatalogItemViewModel> sourceCollection, string searchInput)
        {
            filterBaseCatalogItems.Clear();

            // Siplus Sub Catalog items must be laod because a user can filter every catalog cell availability
            var siplusChildren = new List<CatalogItemViewModel>();
            foreach (var catalogItem in sourceCollection)
            {
                // Suche nach SIPLUS Katalog-Einträgen
                var siplus = catalogItem.Children.Where(item => item is SiplusViewModel)
                            .Cast<SiplusViewModel>().ToList();

                // SubCatalog laden falls vorhanden
                if (siplus.Any())
                {
                    // Loads a sub catalog only while SubCatalogLoaded is false, then takes all of
                    // its children whether or not they match anything.
                    siplus.ForEach(siplusElement =>
                        {
                            if (!siplusElement.SubCatalogLoaded)
                            {
                                siplusElement.LoadSubCatalog();
                            }

                            siplusChildren.AddRange(siplusElement.Children);
                        });
                }
            }

            sourceCollection.AddRange(siplusChildren);
            // The filter presenter is not applied here; only the search text narrows the combined
            // list.
            filterBaseCatalogItems.AddRange(FilterBySearchInput(sourceCollection, searchInput));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return value.Yield().ToArray();
        }

        /// <summary>
        /// Filtert die Items nach einer Auswahl von Datentypen
        /// </summary>
        private IEnumerable<CatalogItemViewModel> FilterByCatalogItemType(IEnumerable<CatalogItemViewModel> catalogItems)
        {
            // Siplus items and any other view model types are dropped here. Their children come
            // back only through the filter and filter-base paths.
            return catalogItems.Where(item => item is DeviceTypeViewModel || item is ArticleViewModel || item is FolderViewModel);
        }

        /// <summary>
        /// Filtert die Items nach den gewählten Filtern im Katalog
        /// </summary>
        private static IEnumerable<CatalogItemViewModel> FilterByFilter(IEnumerable<CatalogItemViewModel> allCatalogItems, object filter)
        {
            // Input that is not an ICollection is treated as empty; Convert passes a List.
            var catalogItems = allCatalogItems as ICollection<CatalogItemViewModel> ?? new List<CatalogItemViewModel>();
            if (!catalogItems.Any())
            {
                return catalogItems;
            }

            // Performances are cleared on every item before filtering, so optional performances
            // from an earlier conversion do not carry over, even when no filter is set.
            catalogItems.ForEach(item => item.Performances.Clear()); // remove all optional performances

            var filterViewModel = filter as FilterPresenterViewModel;
            if (filterViewModel == null)
            {
                return catalogItems;
            }

            var filterIds = filterViewModel.FilterItems.Select(item => item.TargetCatalogItem.Id).ToList();

            var catalogItemsByFilter = new List<CatalogItemViewModel>();
            foreach (CatalogItemViewModel catalogItem in catalogItems)
            {
                // A direct match is kept with its optional performances, and its Siplus children
                // are not searched.
                if (filterIds.Contains(catalogItem.CatalogItem.Id))
                {
                    catalogItemsByFilter.Add(catalogItem);
                    AddOptionalPerformances(catalogItem, filterViewModel.FilterItems);
                    continue;
                }

                // Siplus Catalogs müssen für die Suche nach einem Filter nachgeladen werden, da ansonsten nur die Catalog-Cell durchsucht wird, aber nicht die möglicherweise darin ebenfalls ausgewählte Baugruppe
                var siplus = catalogItem.Children.Where(item => item is SiplusViewModel).Cast<SiplusViewModel>().ToList();
                if (!siplus.Any())
                {
                    continue;
                }

                foreach (var siplusCatalogItem in siplus)
                {
                    if (!siplusCatalogItem.SubCatalogLoaded)
                    {
                        // Not yet loaded
                        siplusCatalogItem.LoadSubCatalog();
                    }

                    // Only matching Siplus children are added, not their parent. With filter ids
                    // {7}, a parent 3 that has Siplus child 7 contributes only child 7.
                    catalogItemsByFilter.AddRange(siplusCatalogItem.Children.Where(child => filterIds.Contains(child.CatalogItem.Id)));
                }
            }

            return catalogItemsByFilter;
        }

        /// <summary>
        /// Filtert die Items nach der Sucheingabe
        /// </summary>
        private static IEnumerable<CatalogItemViewModel> FilterBySearchInput(IEnumerable<CatalogItemViewModel> catalogItems, string searchText)
        {
            // Null or empty search text keeps every item.
            if (string.IsNullOrEmpty(searchText))
            {
                return catalogItems;
            }

            // Case-insensitive substring match on Text or Mlfb, so search "abc" matches text
            // "XABCY". The Where is evaluated only when enumerated.
            return
                catalogItems.Where(
                    item =>
                    item.CatalogItem.Text.ToLower().Contains(searchText.ToLower())
                    || item.CatalogItem.Mlfb.ToLower().Contains(searchText.ToLower()));
        }

        /// <summary>
        /// Returns the children of the grouping at the selected index, accepting any value whose
        /// string form parses as an int. A null or unparsable index, or a collection that is not of
        /// CatalogItemViewModel, gives an empty list.
        /// </summary>
        private static IEnumerable<CatalogItemViewModel> GetCatalogItems(object collection, object selectedIndex)
        {
            // Catalog items loaded?
            if (selectedIndex == null)
            {
                return new List<CatalogItemViewModel>();
            }

            // Grouping (if available) changed?
            int index;
            if (!int.TryParse(selectedIndex.ToString(), out index))
            {
                return new List<CatalogItemViewModel>();
            }

            // No chield elements selected?
            var itemCollection = collection as IEnumerable<CatalogItemViewModel>;
            if (itemCollection == null)
            {
                return new List<CatalogItemViewModel>();
            }

            // Index -1 uses the first grouping's children, or an empty sequence when there are no
            // groupings.
            if (-1 == index)
            {
                // Select all
                return itemCollection.FirstOrDefault()?.Children ?? Enumerable.Empty<CatalogItemViewModel>();
            }

            // A grouping with null Children gives an empty sequence.
            return itemCollection.ToList()[index].Children ?? Enumerable.Empty<CatalogItemViewModel>();
        }
    }
}
