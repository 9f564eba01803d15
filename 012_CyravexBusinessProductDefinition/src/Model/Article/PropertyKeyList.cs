using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.ProductDefinition.Model.Article
{
    public class PropertyKeyList : IPropertyKeyList
    {
        private readonly Dictionary<string, PropertyKey> _propertyKeys = new Dictionary<string, PropertyKey>();

        /// <summary>
        /// A key already present is ignored, so the first entry wins; a repeated key within one
        /// call is also added only once.
        /// </summary>
        public void Add(params PropertyKey[] propertyKeys)
        {
            if (propertyKeys == null)
            {
                throw new ArgumentNullException("propertyKeys");
            }

            // A null element in the array throws when its Key is read.
            foreach (PropertyKey propertyKey in propertyKeys.Where(propertyKey => !_propertyKeys.ContainsKey(propertyKey.Key)))
            {
                _propertyKeys.Add(propertyKey.Key, propertyKey);
            }
        }

        public PropertyKey GetPropertyKey(string key)
        {
            // An empty key throws ArgumentNullException as well, not ArgumentException.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            PropertyKey value;
            // Returns null when the key is not present, rather than throwing.
            _propertyKeys.TryGetValue(key, out value);
            return value;
        }

        public IEnumerable<PropertyKey> GetPropertyKeys()
        {
            // Live view of the dictionary; adding or removing keys while enumerating it throws.
            return _propertyKeys.Values;
        }

        public bool RemovePropertyKey(PropertyKey propertyKey)
        {
            if (propertyKey == null)
            {
                throw new ArgumentNullException("propertyKey");
            }

            string key = propertyKey.Key;
            // Removes by key alone, so any entry with an equal Key is removed, even a different
            // instance.
            return _propertyKeys.Remove(key);
        }
    }
}
