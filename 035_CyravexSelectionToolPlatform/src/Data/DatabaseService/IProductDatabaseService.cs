/*
 * Query contract over the product data. It covers articles identified by mlfb strings, device
 * families and types, catalog trees, and groups. It also covers properties and technical data as
 * values with units, slots and racks, network interfaces, pin assignments, graphics and
 * culture-specific texts. Most lookups are keyed by plain strings, a few by domain objects or
 * integers, and they return strings, sequences, dictionaries or tuples. Two members are obsolete
 * and defer to string-keyed overloads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using static Cyravex.Business.SelectionTool.Model.ValueObjects.BusinessMetaData;
using Cyravex.Units;
using NetworkInterface = Cyravex.Business.SelectionTool.Model.ValueObjects.BusinessMetaData.NetworkInterface;

namespace Cyravex.SelectionTool.Platform.Data.DatabaseService
{
    public interface IProductDatabaseService
    {
        IEnumerable<string> GetAllMlfbs();

        Dictionary<string, string> GetArticleImageProperties(string mlfb);

        IEnumerable<string> GetArticlesForDeviceType(string deviceTypeId);

        /// <summary>
        /// Obsolete: the attribute message directs callers to GetArticleType(string), passing the
        /// mlfb directly instead of an Article.
        /// </summary>
        [Obsolete("GetArticleType(string) verwenden und mlfb direkt übergeben")]
        string GetArticleType(Article article);

        string GetArticleType(string mlfb);

        string GetCatalogItemPosition(string catalogItemId, string device);

        /// <summary>
        /// Lists catalog items below parentCatalogItem for one product, with texts resolved for the
        /// given culture.
        /// </summary>
        IEnumerable<CatalogItem> GetCatalogItems(string product, CatalogItem parentCatalogItem, CultureInfo culture);

        CatalogItem GetSingleCatalogItem(string position, string device);

        string GetColorCodeLabel(string colorLabelType);

        List<DeviceFamily> GetDeviceFamilies();

        DeviceFamily GetDeviceFamily(string deviceTypeId);

        IEnumerable<DeviceType> GetDeviceTypes(DeviceFamily deviceFamily, bool onlyPrimaryDeviceFamily);

        IEnumerable<DeviceType> GetDeviceTypesForArticle(string mlfb);

        int GetDeviceTypeSort(string deviceTypeId, string familyName);

        /// <summary>
        /// Returns one value for an id and property key, where GetPropertiesValue returns all of
        /// them; includeTechnicalData is false unless passed.
        /// </summary>
        ValueWithUnit GetFirstOrDefaultPropertiesValue(string id, string propertyKey, bool includeTechnicalData = false);

        /// <summary>
        /// Both filters are optional and default to null, so the call can be made with no
        /// arguments.
        /// </summary>
        IEnumerable<string> GetGraphicAreaAssignments(string areaName = null, string groupName = null);

        IEnumerable<GraphicAreaProperty> GetGraphicAreaProperties(string templateId);

        string GetGraphicAreaType(string areaName);

        GraphicProperties GetGraphicProperties(string sourceId, ImageTypes imageType);

        IEnumerable<string> GetGroupMembers(string groupName);

        IEnumerable<string> GetGroupNames(string groupMember);

        string GetGroupTextId(string id);

        IEnumerable<string> GetIdByPropertyKeyPropertyValue(string propertyKey, string propertyValue);

        /// <summary>
        /// Obsolete overload taking a DeviceType object; the attribute message directs callers to
        /// the string overload with the name passed directly.
        /// </summary>
        [Obsolete("GetIdByPropertyKeyPropertyValueForDeviceType(string) verwenden und Name direkt übergeben")]
        IEnumerable<string> GetIdByPropertyKeyPropertyValueForDeviceType(DeviceType deviceType, string propertyKey, string propertyValue, bool blanked = false);

        IEnumerable<string> GetIdByPropertyKeyPropertyValueForDeviceType(string deviceType, string propertyKey, string propertyValue, bool blanked = false);

        /// <summary>
        /// Returns the image as a string and hands back its height and width, each a value with a
        /// unit, through out parameters.
        /// </summary>
        string GetImage(string id, out ValueWithUnit height, out ValueWithUnit width);

        NetworkInterfaceProperties GetNetworkInterfaceProperties(string mlfb, string portName);

        List<NetworkInterface> GetNetworkInterfacesWithNetworkPorts(string articleMlfb);

        IEnumerable<ArticlePinAssignment> GetPinAssignments(string mlfb);

        Dictionary<string, ValueWithUnit> GetPmdDatas(string id);

        IEnumerable<Tuple<string, ValueWithUnit>> GetPropertiesById(string identifiable, bool includeTechnicalData = false);

        IEnumerable<ValueWithUnit> GetPropertiesValue(string id, string propertyKey);

        Dictionary<string, string> GetRacksForMlfb(string mlfb, string deviceType);

        /// <summary>
        /// Slot assignments and slot info are addressed by integer ids, unlike the string-keyed
        /// lookups around them.
        /// </summary>
        IEnumerable<string> GetSlotAssignment(int slotInfoId);

        IEnumerable<SlotType> GetSlotAssignmentByMlfb(string mlfb);

        SlotInfo GetSlotInfo(int slotId);

        /// <summary>
        /// rackType is optional and defaults to null.
        /// </summary>
        IEnumerable<SlotType> GetSlotTypes(string rackMlfb, string deviceTypeId, string rackType = null);

        /// <summary>
        /// One mlfb yields a pair of strings, while GetSubstitutesByWildCard returns string triples
        /// selected by a single wildcard character.
        /// </summary>
        Tuple<string, string> GetSubstituteById(string mlfb);

        IEnumerable<Tuple<string, string, string>> GetSubstitutesByWildCard(char wildCard);

        IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id);

        string GetTechnicalText(string id, CultureInfo culture);

        string GetTechnicalValueText(string valueId);

        string GetText(string id, string textType, CultureInfo culture);

        string GetTextDirectly(string id, CultureInfo culture);

        Unit GetUnit(string propertyKey);

        IEnumerable<Tuple<string, string, string>> GetXamlProperties(string mlfb);

        bool HasChilds(string deviceTypeId, string catalogPosition);

        bool HasSlotTypes(string mlfb, string deviceType);

        bool IsIdArticle(string id);

        bool IsMemberOfDeviceType(string mlfb, string deviceTypeId);

        bool IsMemberOfGroup(string groupMember, string groupName);

        List<string> SearchInCatalog(string deviceTypeId, string text, CultureInfo culture, bool resultWithDeviceTypeId);
    }
}
