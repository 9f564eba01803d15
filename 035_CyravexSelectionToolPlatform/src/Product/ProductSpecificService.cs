/*
 * Passes mlfb-configuration requests through to the XML service. It also turns the radio licence
 * XML into a lookup from country element name to the licence groups that list that country,
 * together with their filter ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.SelectionTool.Platform.Data.XmlService;

namespace Cyravex.SelectionTool.Platform.Product
{
    public class ProductSpecificService : IProductSpecificService
    {
        private readonly IXmlService _xml;

        public ProductSpecificService(IXmlService xmlService)
        {
            _xml = xmlService;
        }

        public IEnumerable<MlfbConfiguration> GetAssistentMlfbConfiguration (DeviceType deviceType)
        {
            return _xml.DeserializeAssistenMlfbConfiguration(deviceType);
        }

        public Dictionary<string, List<RadioLicenceObject>> GetRadioLicenceDictionary()
        {
            var xelement = _xml.GetRadioLicenceXml();
            var result = new Dictionary<string, List<RadioLicenceObject>>();
            // Each child of the root is a group: its first attribute is the group name and its
            // last attribute is the sorting key. Each child of a group is named after a country,
            // and each grandchild holds a filter id in its first attribute. Example: group "A"
            // containing a country element "X" with filter children 3 and 7 adds ids 3 and 7 to
            // the "A" entry under key "X".
            foreach (var element in xelement.Elements())
            {
                var groupName = element.FirstAttribute.Value;
                var sortingKey = element.LastAttribute.Value;
                
                foreach (var countryElement in element.Elements())
                {
                    var elementName = countryElement.Name.LocalName;
                    if (!result.ContainsKey(elementName))
                    {
                        result.Add(elementName, new List<RadioLicenceObject>());
                    }

                    // There is one object per group per country. A repeated country element in the
                    // same group appends its ids to the existing object instead of adding another
                    // object.
                    if (result[elementName].All((RadioLicenceObject item) => item.GroupName != groupName))
                    {
                        result[elementName].Add(new RadioLicenceObject(groupName, sortingKey, new List<int>()));
                    }

                    var radioLicenceObject =
                        result[elementName].First(
                            (RadioLicenceObject item) => item.GroupName == groupName
                            );

                    var licenceFilters = countryElement.Elements().ToList();
                    var filterList = new List<int>();
                    if (licenceFilters.Any())
                    {
                        // int.Parse throws on a non-numeric attribute, which aborts building the
                        // whole dictionary.
                        filterList.AddRange(licenceFilters.Select(filter => int.Parse(filter.FirstAttribute.Value)));
                    }

                    radioLicenceObject.FilterIds.AddRange(filterList);

                }
            }

            return result;
        }
    }
}
