/*
 * Turns one key and value pair into an XML element with two attributes, named by the nested Xml
 * constants. The base class creates the element itself and decides on the namespace attribute.
 */
using System.Diagnostics;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// One key and value of a component, written inside the component's properties element.
    /// </summary>
    [DebuggerDisplay("Key={Key}, Value={Value}")]
    public class PropertyElement : BaseIndustryConfigurationElement
    {
        public PropertyElement(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public string Value { get; private set; }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.Property, includeNamespaceAttribute);
            // A null key or value is written as an empty attribute, because XAttribute does not
            // accept a null value, so both attributes are always present.
            element.Add(new XAttribute(Xml.Attributes.Key, Key ?? string.Empty));
            element.Add(new XAttribute(Xml.Attributes.Value, Value ?? string.Empty));
            return element;
        }

        public struct Xml
        {
            public struct Attributes
            {
                public const string Key = "key";
                public const string Value = "value";
            }

            public struct Elements
            {
                public const string Property = "property";
            }
        }
    }
}
