namespace Cyravex.SelectionTool.Platform.File
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	/// <summary>
	/// Reads the properties of the exchange file, written as
	/// &lt;property&gt;&lt;key&gt;K&lt;/key&gt;&lt;value&gt;V&lt;/value&gt;&lt;/property&gt; inside a properties element.
	/// </summary>
	internal static class PropertyElementExtensions
	{
		/// <summary>
		/// The key and value texts of a property element; a missing value element gives a null value.
		/// </summary>
		public static KeyValuePair<string, object> GetPropertyKeyValue(this XElement propertyElement)
		{
			string key = propertyElement.Element(ExportFileXmlSerializer.Xml.Elements.Key)?.Value;
			string value = propertyElement.Element(ExportFileXmlSerializer.Xml.Elements.Value)?.Value;
			return new KeyValuePair<string, object>(key, value);
		}

		/// <summary>
		/// The value of the first property with the given key among the element's properties, or null
		/// when it has none.
		/// </summary>
		public static string GetChildPropertyValue(this XElement element, string key)
		{
			return element
				.Elements(ExportFileXmlSerializer.Xml.Elements.Properties)
				.Elements(ExportFileXmlSerializer.Xml.Elements.Property)
				.Select(GetPropertyKeyValue)
				.Where(property => property.Key == key)
				.Select(property => property.Value as string)
				.FirstOrDefault();
		}
	}
}
