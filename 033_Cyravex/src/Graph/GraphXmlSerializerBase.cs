using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Graph
{
	/// <summary>
	/// Shared parts of the graph XML serializers.
	/// </summary>
	public class GraphXmlSerializerBase
	{
		#region Protected methods
		/// <summary>
		/// Moves every property of the properties element whose value is plain text out of it and
		/// returns it as an attribute named after its key; properties with nested elements stay.
		/// </summary>
		protected static IEnumerable<XAttribute> ExtractAttributes(XElement propertiesElement)
		{
			var attributes = new List<XAttribute>();
			foreach (var propertyElement in propertiesElement.Elements("property").ToList())
			{
				XElement value = propertyElement.Element("value");
				if (value == null || value.HasElements)
					continue;

				attributes.Add(new XAttribute(propertyElement.Element("key").Value, value.Value));
				propertyElement.Remove();
			}
			return attributes;
		}
		#endregion
	}
}
