using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// Helper class for some extracted functions of the AdvancedSearchVM. 
    /// </summary>
    public static class AdvancedSearchHelper
    {
        /// <summary>
        /// Determines whether the article can be created in the selected device.
        /// </summary>
        public static bool CanCreateArticleInSelectedDevice(ISolutionGraph solutionGraph, Device selectedDevice, Dictionary<string, KeyValuePair<string, bool>> supportedDeviceTypes, bool isArticle, string mlfb)
        {
            // A device absent from the solution graph, or a non-article, can never receive the
            // article.
            if (!isArticle || null == selectedDevice || !solutionGraph.GetDevices().Contains(selectedDevice))
            {
                return false;
            }
            bool deviceTypeisSupported = supportedDeviceTypes.ContainsKey(selectedDevice.DeviceTypeId);
            // Runs even when the device type is unsupported, since both checks are always
            // evaluated.
            bool articleCanBeAdded = CanAddArticleToExistingDevice(solutionGraph, mlfb, selectedDevice);
            return deviceTypeisSupported && articleCanBeAdded;
        }

        /// <summary>
        /// Determines whether it is possible to add the selected article to an existing device.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="mlfb">The article mlfb.</param>
        /// <param name="existingDevice">The existing device.</param>
        /// <returns></returns>
        private static bool CanAddArticleToExistingDevice(ISolutionGraph solutionGraph, string mlfb, Device existingDevice)
        {
            // Asks the modifier built for this device and graph whether the mlfb may be added.
            return ServiceLocator.Current.GetInstance<IDeviceFactoryService>()
                                 .GetDeviceModifier(solutionGraph, existingDevice).CanAddArticle(mlfb);
        }

        /// <summary>
        /// Determines whether the article, device type or device family with the given id can be created in the current edition.
        /// </summary>
        public static bool CanCreateArticleOrDeviceInCurrentEdition(IProductService productService, string id, string identifiableType)
        {
            // The type strings must match exactly, including case; any other value yields false.
            switch (identifiableType)
            {
                case "Article":
                    // Set is rebuilt on every call; the whole mlfb list is loaded each time.
                    return productService.GetAllMlfb(EditionsFilterMode.ForCurrentProject).ToHashSet().Contains(id);

                case "DeviceType":
                    // Matches by device type name, not by display text.
                    return productService.GetAllDeviceTypes(EditionsFilterMode.ForCurrentProject).Select(x => x.Name).ToHashSet().Contains(id);

                case "DeviceFamily":
                    var deviceFamily = new DeviceFamily(id);
                    // A family is creatable when at least one of its device types is available in
                    // the current project edition.
                    return productService.GetDeviceTypes(deviceFamily, EditionsFilterMode.ForCurrentProject).Any();

                default:
                    return false;
            }

        }

        /// <summary>
        /// Returns empty for a null or empty name so no button text is shown.
        /// </summary>
        public static string GenerateCreateInSelectedDeviceBtnText(ITextProvider<string> textProvider,
                                                                   string selectedDeviceName)
        {
            if (string.IsNullOrEmpty(selectedDeviceName))
            {
                return string.Empty;
            }
            // Names over 24 characters are cut; a 30 character name becomes its first 24
            // characters plus "...".
            return string.Format(textProvider.GetText("AdvancedSearch.CreateInSelectedDevice"),
                                 selectedDeviceName.Length > 24
                                     ? selectedDeviceName.Substring(0, 24) + "..."
                                     : selectedDeviceName);
        }

        /// <summary>
        /// Creates an ordered Dictionary filled with all devicetypes an article can be plugged into.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, bool>> GetDeviceTypeDictionary(bool isArticle, IProductService productService, string id,
                                                                              CultureInfo currentCultureInfo)
        {
            // Device types flagged HideInProductSearch are left out; values are culture specific
            // display texts.
            var dictionary = isArticle
                ? productService.GetDeviceTypesForArticle(id, EditionsFilterMode.ForCurrentProject)
                                            .Where(
                                                dt =>
                                                !productService.GetArticlePropertyValue(dt.Name, "HideInProductSearch")
                                                            .AsBool())
                                            .ToDictionary(x => x.Name,
                                                          y => productService.GetDeviceTypeText(y.Name, currentCultureInfo))
                : null;
            // Non-articles yield null, not an empty dictionary; the bool flag starts false for
            // every entry.
            return isArticle
                ? OrderDeviceTypeDictionary(productService, dictionary).ToDictionary(x => x.Key,
                                                                                     y =>
                                                                                     new KeyValuePair<string, bool>(y.Value, false))
                : null;
        }

        /// <summary>
        /// Returns a new Dictionary where the bool of the KeyValuePair of the value is true when the an article or device type with this id can be created.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, bool>> CanIdsBeCreated(ISolutionGraph graph, Dictionary<string, KeyValuePair<string, bool>> deviceTypesDic, string id, bool allowedInEdition)
        {
            // Only device types whose factory accepts the article are kept, each marked true;
            // others are dropped.
            Dictionary<string, KeyValuePair<string, bool>> concatenatedDictionaries = new Dictionary<string, KeyValuePair<string, bool>>();
            IDeviceFactoryService deviceFactoryService = ServiceLocator.Current.GetInstance<IDeviceFactoryService>();

            foreach (KeyValuePair<string, KeyValuePair<string, bool>> kvp in deviceTypesDic)
            {
                // A factory is fetched per device type even when allowedInEdition is false.
                IDeviceFactory deviceFactory = deviceFactoryService.GetFactory(kvp.Key, graph);
                if (allowedInEdition && deviceFactory.CanAddArticle(id))
                {
                    concatenatedDictionaries.Add(kvp.Key, new KeyValuePair<string, bool>(kvp.Value.Key, true));
                }
            }
            return concatenatedDictionaries;
        }

        /// <summary>
        /// Checks if a devicetype can be plugged based on support and editions.
        /// </summary>
        public static bool CanDeviceTypeBeCreated(IProductService productService, string id, string type)
        {
            // Anything other than a device type is never creatable here.
            if (type != "DeviceType")
            {
                return false;
            }
            // If the property NeedArticleForDeviceCreation is set, the device type cannot be created from the product search but can serve as a filter criterion.
            bool explicitExclusion = productService.GetArticlePropertyValue(id, "NeedArticleForDeviceCreation").AsBool();
            // The EditionService contains some DeviceTypenames that shouldn't be added by the PsT Directly
            bool noUserCreation = ServiceLocator.Current.GetInstance<IEditionsService>().GetHiddenDeviceTypes().Contains(id);
            // Creatable only if neither excluded by property nor hidden by the edition service.
            return (!explicitExclusion && !noUserCreation);
        }

        /// <summary>
        /// Checks if the given id is an article.
        /// </summary>
        public static bool IdentifiableIsArticle(string type)
        {
            return type == "Article";
        }

        /// <summary>
        /// Checks if the given id is an DeviceType.
        /// </summary>
        public static bool IdentifiableIsDeviceType(string type)
        {
            return type == "DeviceType";
        }

        /// <summary>
        /// Checks if the given id is an DeviceFamily.
        /// </summary>
        public static bool IdentifiableIsFamily(string type)
        {
            return type == "DeviceFamily";
        }

        /// <summary>
        /// Gets the catalog positions of the dictionary entries and orders it by them.
        /// </summary>
        private static Dictionary<string, string> OrderDeviceTypeDictionary(IProductService productService,
                                                                            Dictionary<string, string> deviceTypeDictionary)
        {
            // Keyed by catalog position so entries can be sorted by it; duplicate positions make
            // Add throw.
            Dictionary<string, KeyValuePair<string, string>> orderedDictionnary = new Dictionary<string, KeyValuePair<string, string>>();
            int i = 0;
            foreach (var dic in deviceTypeDictionary)
            {
                string contentId = productService.GetCatalogPosition(dic.Key, "Family");
                if (string.IsNullOrEmpty(contentId))
                {
                    // Entries with no catalog position get unique keys Swag0, Swag1 and so on.
                    contentId = "Swag" + i++;
                }
                orderedDictionnary.Add(contentId, dic);
            }

            // Dots become underscores before natural sorting, so "1.10" sorts after "1.2". The
            // result relies on Dictionary keeping insertion order.
            return
                orderedDictionnary.OrderBy(dic => dic.Key.Replace(".", "_"), new NaturalStringComparer())
                                  .ToDictionary(keyValuePair => keyValuePair.Value.Key,
                                                keyValuePair => keyValuePair.Value.Value);
        }
    }
}
