/*
 * Builds the data for a search-result popup about an article, device type or other catalog item.
 * Services are resolved from the service locator when the object is created. The constructor fills
 * most of the state in a fixed order, because later flags depend on IsArticle, DeviceTypes and
 * AllowedInCurrentEdition. Several serialized members are computed properties. They call services
 * again each time they are read, for example during serialization, and use the stored Id and
 * _culture. DeviceTypes and AdditionalCatalogInfo are not serialized themselves. They reach the
 * client only through projections such as deviceTypeIds2LocalizedName and
 * hasAdditionalCatalogInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Article = Cyravex.Business.SelectionTool.Model.Article;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.Search
{
    [DataContract]
    public class AdvancedSearchResultPopupData
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these services are available to
        /// every step of the constructor.
        /// </summary>
        private readonly ICommercialService _commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
        private readonly CultureInfo _culture;
        private readonly IProductService _productService = ServiceLocator.Current.GetInstance<IProductService>();
        private readonly ISolutionGraph _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
        /// <summary>
        /// A separate list copy of the device-type ids that send the user straight to the
        /// configurator after creation.
        /// </summary>
        private readonly List<string> _directToConfiguratorList = new List<string>(global::Cyravex.Business.SelectionTool.Model.DeviceTypes.Sirius.All);

        public AdvancedSearchResultPopupData(string id, string identifiableType, Device selectedDevice, CultureInfo culture, string imageUrl = null, string additionalInfoUrl = null, bool isSignleIpc = false)
        {
            Id = id;
            _culture = culture;

            // Must be set before the helper calls below, which take IsArticle as an argument.
            IsArticle = identifiableType == "Article";
            Name = GetNameText(id, identifiableType, culture);
            Description = _productService.GetDescription(id, culture);
            ImageUrl = imageUrl;
            AdditionalCatalogInfoUrl = additionalInfoUrl;
            DeviceTypes = AdvancedSearchHelper.GetDeviceTypeDictionary(IsArticle, _productService, id, culture);
            AllowedInCurrentEdition = AdvancedSearchHelper.CanCreateArticleOrDeviceInCurrentEdition(_productService, id, identifiableType);

            Type = identifiableType;

            // Requires both the helper's check against the selected device and the edition check.
            // The device name is only filled in when both pass.
            CanCreateArticleInSelectedDevice = AdvancedSearchHelper.CanCreateArticleInSelectedDevice(_solutionGraph, selectedDevice, DeviceTypes, IsArticle, id) && AllowedInCurrentEdition;
            CreateArticleInSelectedDeviceName = CanCreateArticleInSelectedDevice ? selectedDevice.Name : null;

            if (DeviceTypes != null)
            {
                // Replaces DeviceTypes with the helper's result, whose flags then drive
                // ShowDeviceTypeComboBox and the two id dictionaries.
                DeviceTypes = AdvancedSearchHelper.CanIdsBeCreated(_solutionGraph, DeviceTypes, id, AllowedInCurrentEdition);
            }
            else
            {
                // CanDeviceTypeBeCreated is computed only when there are no device types, and
                // otherwise stays false.
                CanDeviceTypeBeCreated = AdvancedSearchHelper.CanDeviceTypeBeCreated(_productService, id, Type);
            }

            AdditionalCatalogInfo = _productService.GetArticlePropertyValue(id, "AdditionalCatalogInfo").AsString(null, false);

            IsSingleIpc = isSignleIpc;
        }

        [DataMember(Name = "additionalCatalogInfoUrl")]
        public string AdditionalCatalogInfoUrl { get; set; }

        public string AdditionalCatalogInfo { get; set; }

        [DataMember(Name = "canDeviceTypeBeCreated")]
        public bool CanDeviceTypeBeCreated { get; set; }

        [DataMember(Name = "allowedInCurrentEdition")]
        public bool AllowedInCurrentEdition { get; set; }

        [DataMember(Name = "canCreateArticleInSelectedDevice")]
        public bool CanCreateArticleInSelectedDevice { get; set; }

        /// <summary>
        /// Example: a DeviceFamily that is allowed in the edition and has CanDeviceTypeBeCreated
        /// false gives true. Articles and accessories always give false.
        /// </summary>
        [DataMember(Name = "canGotoNewDeviceCatalog")]
        public bool CanGotoNewDeviceCatalog => !CanDeviceTypeBeCreated && AllowedInCurrentEdition && Type != "Accessory" && Type != "Article";

        /// <summary>
        /// True for a single IPC, or when the item or any of its device types is in the
        /// direct-to-configurator list. The product service is queried on every read.
        /// </summary>
        [DataMember(Name = "goToConfiguratorAfterCreation")]
        public bool GoToConfiguratorAfterCreation => IsSingleIpc || _directToConfiguratorList.Intersect(_productService.GetDeviceTypesIdForArticle(Id, EditionsFilterMode.Default)).Any() ||
                                                     _directToConfiguratorList.Contains(Id);

        [DataMember(Name = "createArticleInSelectedDeviceName")]
        public string CreateArticleInSelectedDeviceName { get; set; }

        [DataMember(Name = "downLoadTstUrl")]
        public string DownLoadTstUrl => @"https://www.vendor.example/selection-tool-standalone";

        [DataMember(Name = "canAddToOrderList")]
        public bool CanAddToOrderList => IsArticle;

        [DataMember(Name = "description")]
        public string Description { get; set; }

        /// <summary>
        /// True only if at least one device-type entry has its flag set. Null DeviceTypes gives
        /// false.
        /// </summary>
        [DataMember(Name = "showDeviceTypeComboBox")]
        public bool ShowDeviceTypeComboBox => DeviceTypes?.Values.Any(x => x.Value) ?? false;

        [DataMember(Name = "isSingleIpc")]
        public bool IsSingleIpc { get; set; }

        /// <summary>
        /// Maps a device-type id to a pair of its name and a flag. Only entries whose flag is true
        /// appear in the two serialized projections.
        /// </summary>
        public Dictionary<string, KeyValuePair<string, bool>> DeviceTypes { get; set; }

        [DataMember(Name = "deviceTypeIds2LocalizedName")]
        public Dictionary<string, string> DeviceTypeIds2LocalizedName => DeviceTypes?.Where(dt => dt.Value.Value).ToDictionary(key => key.Key, value => value.Value.Key);

        /// <summary>
        /// Because entries are filtered on the flag first, every value in this dictionary is true.
        /// </summary>
        [DataMember(Name = "deviceTypeIds2CanBeCreated")]
        public Dictionary<string, bool> DeviceTypeIds2CanBeCreated => DeviceTypes?.Where(dt => dt.Value.Value).ToDictionary(key => key.Key, value => value.Value.Value);

        [DataMember(Name = "hasAdditionalCatalogInfo")]
        public bool HasAdditionalCatalogInfo => !string.IsNullOrEmpty(AdditionalCatalogInfo);
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "imageUrl")]
        public string ImageUrl { get; set; }

        [DataMember(Name = "isArticle")]
        public bool IsArticle { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "selectedDeviceName")]
        public string SelectedDeviceName { get; set; }

        /// <summary>
        /// Computed on each read from Id and the culture passed to the constructor.
        /// </summary>
        [DataMember(Name = "serviceUrl")]
        public string ServiceUrl => _commercialService.GetSupportUrl(Id, _culture);

        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Articles use the article-text lookup, and every other identifiable type uses the plain
        /// text lookup.
        /// </summary>
        private string GetNameText(string id, string identifiableType, CultureInfo culture)
        {
            switch (identifiableType)
            {
                case "Article":
                    return _productService.GetArticleText(id, culture);
                case "DeviceFamily":
                case "DeviceType":
                    return _productService.GetText(id, culture);
                default:
                    return _productService.GetText(id, culture);
            }
        }
    }
}
