/*
 * Loads the Properties XML data and builds a lookup from PropertyKey to the raw PropertiesProperty
 * rows with that key. Unlike PropertiesCacheById, the rows stay schema objects with no unit
 * attached. GetContent only replaces their four string fields through GetInterned before
 * AddToCache files them under the key.
 */
using System.Collections.Generic;
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class PropertiesCacheByPropertyKey : XmlDatabaseServiceCache<Dictionary<string, IList<PropertiesProperty>>>
    {
        public PropertiesCacheByPropertyKey(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<string, IList<PropertiesProperty>> GetContent()
        {
            var properties = LoadXmlSchemaFile<Schemas.Properties>("Properties");
            Dictionary<string, IList<PropertiesProperty>> dictionary = new Dictionary<string, IList<PropertiesProperty>>();

            properties.Property.ForEach(InternalizeStrings);
            // The key comes from the already replaced PropertyKey, which is passed through
            // GetInterned once more.
            AddToCache(dictionary, properties.Property, p => GetInterned(p.PropertyKey));
            return dictionary;
        }

        private static void InternalizeStrings(PropertiesProperty property)
        {
            property.ID = GetInterned(property.ID);
            property.PropertyKey = GetInterned(property.PropertyKey);
            property.PropertySource = GetInterned(property.PropertySource);
            property.PropertyValue = GetInterned(property.PropertyValue);
        }
    }
}
