/*
 * Declares the product catalog query surface: article data by mlfb, device families and types,
 * catalog navigation, localized texts, slot and rack data, network interfaces, WLAN radio values
 * and rule violation texts. It extends IBaseProductService and IDisposable, so whoever holds an
 * instance should dispose it when finished. Many queries take an EditionsFilterMode, which makes
 * their results depend on the edition filter the caller picks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.Services;
using Cyravex.PropertyGrid;
using Cyravex.Units;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IProductService : IBaseProductService, IDisposable
    {
        /// <summary>
        /// Besides the mlfb, it takes the slot's current selection status, the device type id and
        /// the graph, so the answer can depend on the whole solution and not only on the slot.
        /// </summary>
        bool AllowToSelectSlot(Slot slot, string mlfb, bool currentSelectionStatus, string deviceTypeId, ISolutionGraph graph);

        /// <summary>
        /// The result is a bool, and a text id comes back through textId; mlfbPosition and
        /// mlfbValue are optional and default to null.
        /// </summary>
        bool CheckMlfbByRelations(
            string mlfb,
            string deviceType,
            string context,
            out string textId,
            int? mlfbPosition = null,
            string mlfbValue = null);

        bool CheckMlfbExists(string mlfb, EditionsFilterMode editionsFilterMode);

        /// <summary>
        /// This overload and the next build a decision graph from either a DeviceFamily or a
        /// catalog layer item.
        /// </summary>
        IDecisionGraph CreateDecisionGraph(DeviceFamily deviceFamily);

        IDecisionGraph CreateDecisionGraph(CatalogItem deviceFamilyLayer);

        /// <summary>
        /// Takes no edition filter, unlike GetDeviceFamilies further down.
        /// </summary>
        List<DeviceFamily> GetAllDeviceFamilies();

        IEnumerable<DeviceType> GetAllDeviceTypes(EditionsFilterMode editionsMode);

        IEnumerable<string> GetAllMlfb(EditionsFilterMode editionsFilterMode);

        /// <summary>
        /// params groupNames accepts any number of names after the device type and filter mode.
        /// </summary>
        IEnumerable<string> GetArticleGroupMembers(string deviceType, EditionsFilterMode editionsFilterMode, params string[] groupNames);

        IEnumerable<string> GetArticleGroupNames(string mlfb);

        IEnumerable<Tuple<string, string, string>> GetArticleImageCustomizeProperties(string mlfb);

        /// <summary>
        /// deviceType is optional and defaults to null.
        /// </summary>
        Dictionary<string, string> GetArticleImageProperties(string mlfb, string grahpicType, string deviceType = null);

        IEnumerable<ArticlePinAssignment> GetArticlePinAssignment(string articleMlfb);

        Dictionary<string, ValueWithUnit> GetArticlePmdDatas(string mlfb);

        Dictionary<PropertyGridItem, IEnumerable<Condition>> GetArticleProperties(DeviceFamily deviceFamily, DeviceType deviceType);

        ValueWithUnit GetArticlePropertyValue(string id, string propertyKey);

        IEnumerable<ValueWithUnit> GetArticlePropertyValues(string mlfb, string propertyKey);

        /// <summary>
        /// A call with three arguments binds to this overload, because the ValueWithUnit overload
        /// below has no default for properties.
        /// </summary>
        IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup, EditionsFilterMode editionsFilterMode, Dictionary<string, string> properties = null);

        IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup, EditionsFilterMode editionsFilterMode, Dictionary<string, ValueWithUnit> properties);

        /// <summary>
        /// The final boolean defaults to false when omitted.
        /// </summary>
        IEnumerable<string> GetArticlesForDeviceType(string deviceTypeId, bool onlyArticlesForDeviceCreation, EditionsFilterMode editionsFilterMode, bool reorderSiplus = false);

        string GetArticleText(string mlfb, CultureInfo cultureInfo, string deviceType = null);

        string GetArticleType(string mlfb);

        IEnumerable<CatalogItem> GetCatalog(string deviceTypeId, CatalogItem parentCatalogItem);

        /// <summary>
        /// One overload takes a start item and a predicate; the other looks up by position and
        /// device strings.
        /// </summary>
        CatalogItem GetCatalogParent(CatalogItem source, Func<CatalogItem, bool> predicate);

        CatalogItem GetCatalogParent(string position, string device);

        string GetCatalogPosition(string catalogItemId, string device);

        string GetCatalogType(string deviceTypeId);

        IEnumerable<int> GetChannelList(string country, string ieeeStandard);

        IEnumerable<string> GetChannelWidthList(string country, string ieeeStandard, int wlanChannel);

        string GetColorCodeLabel(string colorLabelType);

        IEnumerable<string> GetCompareProperties(string deviceFamily);

        string GetCountryIsoCode(string countryName);

        IEnumerable<string> GetCountryList();

        /// <summary>
        /// guardInterval is a nullable int, so callers can pass null for it.
        /// </summary>
        IEnumerable<string> GetDataRateList(string iEeeStandard, string channelWidth, int? guardInterval, string antennaAmount, string mlfb);

        /// <summary>
        /// Returns an int, while the transmit power and sensitivity methods return double.
        /// </summary>
        int GetDbm(List<string> typeOfWlanDevice, string country, string ieeeStandard, int wlanChannel);

        IDecisionGraph GetDecisionGraphByDeviceType(string deviceType);

        /// <summary>
        /// preferredDescriptionType is optional and defaults to null.
        /// </summary>
        string GetDescription(string id, CultureInfo culture, string preferredDescriptionType = null);

        string GetDeviceCatalogPosition(string deviceTypeId);

        List<DeviceFamily> GetDeviceFamilies(EditionsFilterMode editionsFilterMode);

        DeviceFamily GetDeviceFamily(string deviceTypeId);

        MigrationTargetInfo GetDeviceMigrationMappingForMlfb(string sourceDeviceFamily, string targetDeviceFamily, string articleMlfb);

        IList<PropertyGridItem> GetDeviceProperties(DeviceFamily deviceFamily, DeviceType deviceType);

        DataTable GetDevicesFeaturesCompareDataTable(IEnumerable<string> deviceTypeIds);

        IEnumerable<DeviceType> GetDeviceTypes(DeviceFamily deviceFamily, EditionsFilterMode editionsFilterMode);

        IEnumerable<DeviceType> GetDeviceTypesForArticle(string mlfb, EditionsFilterMode editionsFilterMode);

        IEnumerable<string> GetDeviceTypesIdForArticle(string mlfb, EditionsFilterMode editionsFilterMode);

        int GetDeviceTypeSort(string deviceTypeId, string familyName);

        string GetDeviceTypeText(string deviceType, CultureInfo culture);

        IEnumerable<CatalogItem> GetFilteredAccessoryCatalogItems(ISolutionGraph solutionGraph, Device device, string catalogId, CatalogItem parent, CultureInfo culture);

        IEnumerable<CatalogItem> GetFilteredItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem);

        int GetFrequencyOfChannel(string country, string iEeeStandard, int wlanChannel);

        string GetGroupTextId(string id);

        /// <summary>
        /// alternativeGsdFile defaults to false.
        /// </summary>
        string GetGsdFile(string deviceType, bool alternativeGsdFile = false);

        IEnumerable<string> GetGsdFilesForImport(string deviceType);

        List<PropertyGridItem> GetHwConfigInformations(DeviceType deviceType);

        IEnumerable<string> GetIdByPropertyKeyPropertyValue(string propertyKey, string propertyValue);

        DataTable GetIdentData(IdentDataTypes dataType);

        IList<string> GetIeeeStandardList(string country);

        /// <summary>
        /// Returns a string and reports height and width through out ValueWithUnit parameters, so
        /// the size arrives with its unit in the same call.
        /// </summary>
        string GetImage(string mlfb, out ValueWithUnit height, out ValueWithUnit width);

        string GetImagePath(string folder, string imageFileName);

        IEnumerable<PropertyGridItem> GetLimits(DeviceFamily deviceFamily, DeviceType deviceType);

        string GetMlfbByGsdId(string deviceType, string gsdId);

        string GetMlfbByGsdIdBlanked(string deviceType, string gsdId);

        string GetMlfbByIpcDeviceType(string deviceTypeId);

        Model.Network.NetworkInterfaceProperties GetNetworkInterfaceProperties(string mlfb, Model.Network.NetworkInterface networkInterface, string deviceType);

        Dictionary<Model.Network.NetworkInterface, IEnumerable<Model.Network.Port>> GetNetworkInterfacesWithNetworkPorts(string mlfb);

        DeviceFamily GetParentDeviceFamily(string deviceTypeId);

        Dictionary<string, string> GetPossibleRacksForMlfbWithDeviceType(string mlfb, string deviceType = null);

        IEnumerable<ProductStatus> GetProductStatus(IEnumerable<string> mlfbs);

        ProductStatus GetProductStatusMlfbExistsInSubstituteWildCards(string mlfb, char wildCard);

        /// <summary>
        /// frequency is a long here, while GetFrequencyOfChannel returns an int.
        /// </summary>
        double GetRecieverSensitivity(string iEeeStandard, string dataRate, long frequency, string channelWidth, string mlfb, int? guardInterval);

        /// <summary>
        /// GetRuleDetailsText, GetRuleSolutionTexts and GetViolationTexts share the same
        /// violationId and culture signature.
        /// </summary>
        string GetRuleDetailsText(string violationId, CultureInfo culture);

        string GetRuleSolutionTexts(string violationId, CultureInfo culture);

        List<string> GetSearchCatalogItemResult(string deviceTypeId, string text, CultureInfo culture);

        string GetSelectedIpcOptions(string id);

        IEnumerable<SlotType> GetSlotAssignment(string articleMlfb);

        /// <summary>
        /// Slot info is keyed by an int id, unlike the string ids used elsewhere in this interface.
        /// </summary>
        SlotInfo GetSlotInfo(int slotId);

        IEnumerable<SlotType> GetSlotTypes(string mlfb, string deviceTypeId, string rackType = null);

        MigrationTargetInfo GetStandardTo25MmMigrationMappingForMlfb(string moduleMlfb);

        IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id);

        IEnumerable<Business.ValueObjects.TechnicalStructureObject> GetTechnicalStructure(string productGroupId);

        string GetTechnicalText(string id, CultureInfo culture);

        string GetTechnicalValueText(string valueId);

        string GetText(string id, CultureInfo culture);

        string GetTextShort(string id, CultureInfo culture);

        string GetTopic(string id, CultureInfo culture);

        /// <summary>
        /// Takes country and channel where GetRecieverSensitivity takes frequency; the other radio
        /// parameters match.
        /// </summary>
        double GetTransmitpowerSingle(string country, string iEeeStandard, int wlanChannel, string dataRate, string channelWidth, string mlfb, int? guardInterval);

        string GetViolationTexts(string violationId, CultureInfo culture);

        /// <summary>
        /// Three HasChildren overloads: by CatalogItem with a predicate, by device type and catalog
        /// position, and by the same pair with an explicit CatalogItem sequence.
        /// </summary>
        bool HasChildren(CatalogItem catalogItem, Func<CatalogItem, bool> predicate);

        bool HasChildren(string deviceTypeId, string catalogPosition);

        bool HasChildren(string deviceTypeId, IEnumerable<CatalogItem> catalogItems, string catalogPosition);

        bool HasRackInformation(string mlfb, string deviceType);

        bool IdIsArticle(string id);

        bool IsIpc(string mlfb);

        bool IsMemberOfArticleGroup(string mlfb, string groupName);

        bool IsMemberOfDeviceType(string mlfb, string deviceTypeId);

        /// <summary>
        /// Takes a preferred device family string along with the catalog to search.
        /// </summary>
        CatalogItem TryFindCatalogItem(string childId, string preferedDeviceFamily, CatalogItem catalog);
    }
}
