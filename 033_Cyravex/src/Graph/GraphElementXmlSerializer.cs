using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Xml;

namespace Cyravex.Graph
{
	/// <summary>
	/// Reads and writes the properties of a graph element. A property holding another graph
	/// element (an edge's Source or Target) is written as that element's id.
	/// </summary>
	public class GraphElementXmlSerializer
	{
		#region Public methods
		/// <summary>
		/// Creates the properties element holding the persistent and free properties of the
		/// element, except the ignored keys and null values.
		/// </summary>
		public static XElement CreatePropertiesElement(IGraphElement element, IEnumerable<string> ignoredKeys)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			var properties = element.GetProperties()
				.Select(p => p.Value is IGraphElement ? new KeyValuePair<string, object>(p.Key, ((IGraphElement)p.Value).Id) : p);
			return KeyValueContainerXmlSerializer.CreatePropertiesElement(properties, ignoredKeys);
		}

		/// <summary>
		/// Reads the attributes and the properties element of the given element as string
		/// properties.
		/// </summary>
		public static KeyValueContainer<string, object> Deserialize(XElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			var container = new KeyValueContainer<string, object>();
			foreach (var attribute in element.Attributes())
			{
				container.Properties.SetKeyValue(attribute.Name.LocalName, attribute.Value);
			}

			XElement propertiesElement = element.Element("properties");
			if (propertiesElement != null)
				DeserializeProperties(propertiesElement, container);

			return container;
		}
		#endregion

		#region Protected methods
		protected static XElement CreatePropertyElement(string key, object value)
		{
			return KeyValueContainerXmlSerializer.CreatePropertyElement(key, value);
		}

		/// <summary>
		/// Reads each property element of the given properties element into the container; an
		/// element without key or value throws.
		/// </summary>
		protected static void DeserializeProperties(XElement propertiesElement, IKeyValueContainer<string, object> container)
		{
			if (propertiesElement == null)
				throw new ArgumentNullException("propertiesElement");
			if (container == null)
				throw new ArgumentNullException("container");

			foreach (var propertyElement in propertiesElement.Elements("property"))
			{
				XElement key = propertyElement.Element("key");
				XElement value = propertyElement.Element("value");
				if (key == null || value == null)
					throw new GraphXmlSerializerException("property without key or value");

				container.Properties.SetKeyValue(key.Value, value.Value);
			}
		}
		#endregion
	}
}
