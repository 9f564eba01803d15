using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Xml
{
    /// <summary>
    /// Writes key/value pairs as
    /// <c>&lt;properties&gt;&lt;property&gt;&lt;key&gt;K&lt;/key&gt;&lt;value&gt;V&lt;/value&gt;&lt;/property&gt;...&lt;/properties&gt;</c>.
    /// </summary>
    public static class KeyValueContainerXmlSerializer
    {
        /// <summary>
        /// Pairs with an ignored key or a null value are left out.
        /// </summary>
        public static XElement CreatePropertiesElement<TValue>(IKeyValueContainer<string, TValue> container, IEnumerable<string> ignoredKeys)
        {
            if (container == null) throw new ArgumentNullException("container");

            return CreatePropertiesElement(container.Properties.Select(p => new KeyValuePair<string, object>(p.Key, p.Value)), ignoredKeys);
        }

        /// <summary>
        /// Pairs with an ignored key or a null value are left out; of pairs with the same key only
        /// the first is written.
        /// </summary>
        public static XElement CreatePropertiesElement(IEnumerable<KeyValuePair<string, object>> properties, IEnumerable<string> ignoredKeys)
        {
            if (properties == null) throw new ArgumentNullException("properties");

            var ignored = new HashSet<string>(ignoredKeys ?? Enumerable.Empty<string>());
            var written = properties
                .Where(p => p.Key != null && p.Value != null && ignored.Add(p.Key))
                .Select(p => CreatePropertyElement(p.Key, p.Value));
            return new XElement("properties", written.OfType<object>().ToArray());
        }

        /// <summary>
        /// Numbers are written in the invariant culture and a DateTime as its ticks, the forms the
        /// readers convert back.
        /// </summary>
        public static XElement CreatePropertyElement(string key, object value)
        {
            string text;
            if (value is DateTime)
                text = ((DateTime)value).Ticks.ToString(CultureInfo.InvariantCulture);
            else if (value is double)
                text = ((double)value).ToString("R", CultureInfo.InvariantCulture);
            else
                text = Convert.ToString(value, CultureInfo.InvariantCulture);

            return new XElement("property", new XElement("key", key), new XElement("value", text));
        }
    }
}
