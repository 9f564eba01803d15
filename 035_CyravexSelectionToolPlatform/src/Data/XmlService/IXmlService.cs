/*
 * Query contract for configuration held in XML: property grid items and limits per device family
 * and type, decision graphs, compare properties, device features, country codes, technical
 * structure and a radio licence element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Business.ValueObjects;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    public interface IXmlService
    {
        IEnumerable<MlfbConfiguration> DeserializeAssistenMlfbConfiguration(DeviceType deviceType);

        /// <summary>
        /// Maps each property grid item for the family and device type to the conditions attached
        /// to it.
        /// </summary>
        Dictionary<PropertyGridItem, IEnumerable<Condition>> GetArticleProperties(
            DeviceFamily deviceFamily,
            DeviceType  deviceType);

        IEnumerable<string> GetCompareProperties(string deviceFamily);

        string GetCountryIsoCode(string countryName);

        DecisionGraph GetDecisionGraph(DeviceFamily deviceFamily);

        /// <summary>
        /// Overload keyed by a catalog item layer rather than a DeviceFamily.
        /// </summary>
        DecisionGraph GetDecisionGraph(CatalogItem deviceFamilyLayer);

        /// <summary>
        /// Obsolete; the attribute message points callers to the overload taking family and device
        /// type names as strings.
        /// </summary>
        [System.Obsolete("GetDeviceFeatures(string,string) verwenden")]
        IEnumerable<string> GetDeviceFeatures(DeviceType deviceType);

        IEnumerable<string> GetDeviceFeatures(string familyName,string deviceTypeName);

        IList<PropertyGridItem> GetDeviceProperties(DeviceFamily deviceFamily, DeviceType deviceType);

        DecisionGraph GetExtendDecisionGraphForDeviceType(DeviceFamily deviceFamily, DeviceType deviceType);

        List<PropertyGridItem> GetHwConfigInformations(DeviceType deviceType);

        IEnumerable<PropertyGridItem> GetLimits(DeviceFamily deviceFamily, DeviceType deviceType);

        XElement GetRadioLicenceXml();

        IEnumerable<TechnicalStructureObject> GetTechnicalStructure(string productGroupId);
    }
}
