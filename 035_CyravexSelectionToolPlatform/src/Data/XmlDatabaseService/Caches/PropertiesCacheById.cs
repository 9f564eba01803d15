/*
 * Builds a lookup from property ID to typed property values read from the Properties XML data.
 * Rows are grouped by ID, and each row becomes a PropertyValueObject. Its raw value string is
 * combined with a Unit looked up by the row's PropertyKey in a units cache passed in through the
 * constructor. That units cache must hold an entry for every PropertyKey in the data, or loading
 * fails with an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    /// <summary>
    /// Holds one property row: its key, the value with its unit, and the source string. All three
    /// are set only in the constructor and cannot change afterwards.
    /// </summary>
    internal class PropertyValueObject
    {
        public PropertyValueObject(string key, ValueWithUnit value, string propertySource)
        {
            Value = value;
            PropertySource = propertySource;
            Key = key;
        }

        public ValueWithUnit Value
        {
            get;
        }

        public string PropertySource
        {
            get;
        }

        public string Key
        {
            get;
        }
    }

    internal class PropertiesCacheById : XmlDatabaseServiceCache<Dictionary<string, IList<PropertyValueObject>>>
    {
        private readonly UnitsCacheByPropertyKeys _unitsCacheByPropertyKeys;

        public PropertiesCacheById(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService, UnitsCacheByPropertyKeys unitsCacheByPropertyKeys) : base(cultureInfo, xmlResourceService)
        {
            _unitsCacheByPropertyKeys = unitsCacheByPropertyKeys;
        }

        protected override Dictionary<string, IList<PropertyValueObject>> GetContent()
        {
            var properties = LoadXmlSchemaFile<Schemas.Properties>("Properties");
            // GroupBy yields one group per distinct ID and keeps row order within each group, so
            // ToDictionary is given no duplicate group keys.
            Dictionary<string, IList<PropertyValueObject>> dictionary = properties.Property.GroupBy(p => p.ID)
                                                                                .ToDictionary(g => GetInterned(g.Key), CreateList);
            return dictionary;
        }

        private IList<PropertyValueObject> CreateList(IEnumerable<PropertiesProperty> properties)
        {
            // ToList runs CreateValueObject on every row right away. A missing unit therefore
            // throws while the cache is built, not on a later read of the list.
            return properties.Select(CreateValueObject).ToList();
        }

        private PropertyValueObject CreateValueObject(PropertiesProperty property)
        {
            string key = GetInterned(property.PropertyKey);
            string value = GetInterned(property.PropertyValue);
            if (!_unitsCacheByPropertyKeys.Cache.ContainsKey(key))
            {
                throw new System.Exception(string.Format("The key '{0}' could not found in field '{1}'. Possible Solution: restore database", key, nameof(_unitsCacheByPropertyKeys)));
            }
            // The string stored for the key in the units cache is parsed into a Unit here, once
            // per property row.
            Unit unit = Unit.ParseName(_unitsCacheByPropertyKeys.Cache[key]);
            string source = GetInterned(property.PropertySource);
            return new PropertyValueObject(key,
                                           ValueWithUnit.Create(value, unit, null),
                                           source);
        }
    }
}
