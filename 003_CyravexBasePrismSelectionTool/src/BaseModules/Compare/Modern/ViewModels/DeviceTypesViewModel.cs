/*
 * Compares device types: each meta-info item becomes a DeviceTypeViewModel, and a background task
 * checks that all items share one device family. The task then loads that family's compare
 * properties and, in parallel, the values of every item still valid. Items with no family, with a
 * different family than the first one found, or with no values are flagged invalid, and InfoText
 * is set to a matching localized message. A continuation on the calling context clears IsLoading
 * and raises InfoText again. After a removal, UpdateCompare reruns only the family check.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels
{
    /// <summary>
    /// View-Model for device-type comparison.
    /// </summary>
    internal class DeviceTypesViewModel : CompareBaseViewModel
    {
        #region Texts

        /// <summary>
        /// Text ids resolved through TextProvider into InfoText, one for each reason an item is
        /// flagged invalid.
        /// </summary>
        private const string NoCompareFamily = "Compare.DeviceTypes.NoCompareFamily";
        private const string NoCompareCriteria = "Compare.DeviceTypes.NoCompareCriteria";
        private const string NonComparable = "Compare.DeviceTypes.NonComparable";
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for definition of device-type compare.
        /// </summary>
        /// <param name="metaInfos">
        /// The meta-infos used in compare.
        /// </param>
        public DeviceTypesViewModel(CompareMetaInfos metaInfos)
            : base(metaInfos)
        {
        }
        #endregion
        
        #region Methods (internal)

        /// <summary>
        /// Defines the compare-items as device-types.
        /// </summary>
        protected override void DefineCompareItems()
        {
            // Every item is wrapped as a DeviceTypeViewModel; the casts to that type below depend
            // on this.
            CompareItems.AddRange(MetaInfos.CompareItems.Select(item => new DeviceTypeViewModel(item)).ToList());

            // With nothing to compare, IsLoading stays unchanged and no background work starts.
            if (!CompareItems.Any())
            {
                return;
            }
            IsLoading = true;

            // Captured on the calling thread so the continuation updates IsLoading and InfoText on
            // that context.
            var taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Factory.StartNew(() =>
                       {
                           var deviceTypes = CompareItems.Cast<DeviceTypeViewModel>().ToList();
                           // This runs first because it flags invalid items and picks the single
                           // family whose compare properties are loaded.
                           var devFamilies = DetermineDeviceFamilies(deviceTypes);

                           // LoadProperties reads the keys of CompareProperties, so these must be
                           // added before the parallel loop starts.
                           CompareProperties.AddRange(LoadCompareProperties(devFamilies));

                           // Items already flagged are skipped, and the rest are loaded
                           // concurrently, each filling its own Properties.
                           deviceTypes.AsParallel()
                                         .Where(article => !article.IsInvalidToCompare)
                                         .ForEach(LoadProperties);
                       })
                  .ContinueWith(
                                taskResult =>
                                {
                                    // This runs whether or not the task faulted; raising InfoText
                                    // lets the view pick up messages set during the work.
                                    IsLoading = false;
                                    RaisePropertyChanged(() => InfoText);
                                },
                                taskScheduler);
        }

        /// <summary>
        /// The first item with a known family fixes the reference family. For example, families A,
        /// none, B, A flag the second item with NoCompareFamily and the third with NonComparable,
        /// and return [A]. InfoText keeps the last message set.
        /// </summary>
        private IEnumerable<string> DetermineDeviceFamilies(IEnumerable<DeviceTypeViewModel> deviceTypes)
        {
            string deviceFamily = null;
            InfoText = null;

            foreach (var deviceType in deviceTypes)
            {
                // The item's own family lookup is tried first, then an ancestor of type
                // DeviceFamily found through ProductService.
                var family = CatalogItemHelper.TryGetDeviceFamily(deviceType.CompareItem)?.Name;

                if (string.IsNullOrEmpty(family))
                {
                    family = ProductService.GetCatalogParent(deviceType.CompareItem,
                                                             parent =>
                                                             parent.CatalogItemType == "DeviceFamily")?.Name;
                }

                if (string.IsNullOrEmpty(family))
                {
                    InfoText = TextProvider.GetText(NoCompareFamily);
                    deviceType.IsInvalidToCompare = true;
                    continue;
                }

                if (string.IsNullOrEmpty(deviceFamily))
                {
                    deviceFamily = family;
                }

                if (deviceFamily != family)
                {
                    InfoText = TextProvider.GetText(NonComparable);
                    deviceType.IsInvalidToCompare = true;
                }
            }

            // Returns at most one family; with none, no compare properties are loaded and
            // LoadProperties requests no keys.
            if (!string.IsNullOrEmpty(deviceFamily))
            {
                return new List<string> {deviceFamily};
            }

            return new List<string>();
        }

        /// <summary>
        /// Lazy sequence that is evaluated when AddRange enumerates it on the worker thread.
        /// </summary>
        private IEnumerable<PropertyViewModel> LoadCompareProperties(IEnumerable<string> deviceFamilies)
        {
            return deviceFamilies.SelectMany(deviceFamily => ProductService.GetCompareProperties(deviceFamily))
                                 .Select(property => new PropertyViewModel(property));
        }

        private void LoadProperties(DeviceTypeViewModel deviceType)
        {
            // Requests values for this single item id, restricted to the keys of the loaded
            // compare properties.
            var properties =
                ProductService.GetPropertiesFromIdentifiables(new[] {deviceType.CompareItem.Id},
                                                               CompareProperties.Select(item => item.Key), true)
                              .ToList();

            // An item with no values for any compare key is flagged invalid with
            // NoCompareCriteria.
            if (!properties.Any())
            {
                InfoText = TextProvider.GetText(NoCompareCriteria);
                deviceType.IsInvalidToCompare = true;
                return;
            }

            // Each key gets one grouping view-model holding its values as children; afterwards
            // every value is also added individually.
            foreach (var propertyGroup in properties.GroupBy(property => property.Key))
            {
                var compareProps = new PropertyViewModel(propertyGroup.Key,
                                                         propertyGroup.Select(
                                                                          property =>
                                                                          new PropertyViewModel(property.Key,
                                                                                                property.Value,
                                                                                                LocaleAppComponent.CurrentCulture)));
                deviceType.Properties.Add(compareProps);
            }

            deviceType.Properties.AddRange(
                                           properties.Select(
                                                             property =>
                                                             new PropertyViewModel(property.Key, property.Value,
                                                                                   LocaleAppComponent.CurrentCulture))
                                                     .ToList());
        }

        /// <summary>
        /// Flags are only ever set to true, so an item flagged earlier stays invalid, and
        /// properties are not reloaded here.
        /// </summary>
        protected override void UpdateCompare()
        {
            var deviceTypes = CompareItems.Cast<DeviceTypeViewModel>().ToList();
            DetermineDeviceFamilies(deviceTypes);
        }

        #endregion
    }
}
