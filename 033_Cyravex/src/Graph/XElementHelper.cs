using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Graph
{
	/// <summary>
	/// Reads and writes the properties of a serialized graph element, which are kept as
	/// <c>&lt;properties&gt;&lt;property&gt;&lt;key&gt;K&lt;/key&gt;&lt;value&gt;V&lt;/value&gt;&lt;/property&gt;&lt;/properties&gt;</c>
	/// or, in newer files, as attributes of the element.
	/// </summary>
	public static class XElementHelper
	{
		private const string Key = "key";
		private const string Properties = "properties";
		private const string Property = "property";
		private const string Value = "value";

		/// <summary>
		/// Creates a property element; the value is written with the invariant culture.
		/// </summary>
		public static XElement CreateProperty(string key, object value)
		{
			return new XElement(Property, new XElement(Key, key), new XElement(Value, Convert.ToString(value, CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// Creates an element named <paramref name="name"/> holding the given properties.
		/// </summary>
		public static XElement CreateXElement(string name, IEnumerable<KeyValuePair<string, object>> properties)
		{
			return new XElement(name, new XElement(Properties, properties.Select(p => CreateProperty(p.Key, p.Value))));
		}

		/// <summary>
		/// The value element of the property named <paramref name="key"/> in the properties of
		/// <paramref name="element"/>, or null if there is none.
		/// </summary>
		public static XElement GetProperty(XElement element, string key)
		{
			var properties = element.Element(Properties);
			if (properties == null)
			{
				return null;
			}
			var property = properties.Elements().FirstOrDefault(p => (string)p.Element(Key) == key);
			return property == null ? null : property.Element(Value);
		}

		/// <summary>
		/// The value of the property named <paramref name="key"/>: from the properties element, else
		/// from the attribute of that name; null if neither exists.
		/// </summary>
		public static string GetPropertyValue(XElement element, string key)
		{
			var value = GetProperty(element, key);
			if (value != null)
			{
				return value.Value;
			}
			var attribute = element.Attribute(key);
			return attribute == null ? null : attribute.Value;
		}
	}
}
