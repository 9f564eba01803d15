using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services.Resources;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    /// <summary>
    /// Builds one SlotInfo per RackInfoID from the slot property rows.
    /// </summary>
    internal class SlotInfosByIdCache : XmlDatabaseServiceCache<Dictionary<int, SlotInfo>>
    {
        public SlotInfosByIdCache(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<int, SlotInfo> GetContent()
        {
            var properties = LoadXmlSchemaFile<SlotProperties>("SlotProperties");
            Dictionary<int, SlotInfo> dictionary = new Dictionary<int, SlotInfo>();

            //Slot infos are distinguished by their Id and associated properties. Each id may be multiple times in the table due to different values of properties.
            //We have to merge all entries for one id to a single property list per id entry to
            //avoid multiple ids inside the dictionary (would result in an ArgumentException).
            foreach (IGrouping<int, SlotPropertiesSlotProperty> idGroup in properties.SlotProperty.GroupBy(item => item.RackInfoID))
            {
                // Only the first row for each key is used; later rows with the same key in one
                // group are ignored.
                SlotPropertiesSlotProperty prefixProperty = idGroup.FirstOrDefault(item => item.PropertyKey == "PortPrefix");
                SlotPropertiesSlotProperty nameProperty = idGroup.FirstOrDefault(item => item.PropertyKey == "PortName");
                SlotPropertiesSlotProperty isComboProperty = idGroup.FirstOrDefault(item => item.PropertyKey == "IsCombo");
                SlotPropertiesSlotProperty portNamesProperty = idGroup.FirstOrDefault(item => item.PropertyKey == "PortNames");

                // A missing property becomes an empty string, so a SlotInfo never receives null
                // for these texts.
                string prefix = prefixProperty == null ? string.Empty : prefixProperty.PropertyValue;
                string name = nameProperty == null ? string.Empty : nameProperty.PropertyValue;
        
                // Only the exact text "True" counts; "true", "1" or a missing row all give false.
                bool isCombo = isComboProperty != null && isComboProperty.PropertyValue == bool.TrueString;

                string portNames = portNamesProperty == null ? string.Empty : portNamesProperty.PropertyValue;

                SlotInfo slotInfo = new SlotInfo(idGroup.Key, prefix, name, isCombo, portNames);

                dictionary.Add(idGroup.Key, slotInfo); //ids are unique here because the entries were merged
            }

            return dictionary;
        }
    }
}
