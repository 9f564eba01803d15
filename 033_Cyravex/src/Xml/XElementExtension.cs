/*
 * Extension helpers on XElement compare elements structurally and read, test and update attributes
 * and child values by name; a small data holder keeps an attribute's local name, namespace, value
 * and prefix. IsEqual uses XAttributeHelper for the attribute check and recurses into the child
 * elements.
 */
namespace Cyravex.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Cyravex.Xml.Linq;

    public static class XElementExtension
    {
        public static bool IsEqual(this XElement elem1, XElement elem2)
        {
            if (elem1.Name != elem2.Name)
            {
                return false;
            }

            if (!XAttributeHelper.AreEqual(elem1.Attributes(), elem2.Attributes()))
            {
                return false;
            }

            // Each child of elem1 needs at least one equal child of the same name in elem2. Only
            // elem1's side is walked, and text values are not compared.
            foreach (var elem1Child in elem1.Elements())
            {
                if (!elem2.Elements(elem1Child.Name).Any(elem2Child => IsEqual(elem1Child, elem2Child)))
                {
                    return false;
                }
            }

            return true;
        }

        public static string GetAttributeValue(this XElement element, string attributeName, string defaultValue = null)
        {
            // A missing attribute gives defaultValue, which is null unless the caller supplies
            // one.
            var attribute = element.Attribute(attributeName);

            if (attribute != null)
            {
                return attribute.Value;
            }

            return defaultValue;
        }

        public static string GetChildElementValue(this XElement parent, string childElementName)
        {
            // Only the first matching child is used. Its Value joins all descendant text, and null
            // means there is no such child.
            var child = parent.Elements(childElementName).FirstOrDefault();

            if (child != null)
            {
                return child.Value;
            }

            return null;
        }

        public static IEnumerable<XAttribute> GetAttributesWithNamespaceDeclaration(this XElement element)
        {
            return element.Attributes().Where(a => a.IsNamespaceDeclaration);
        }

        public static bool HasAttribute(this XElement element, string attributeName, string attributeValue = null)
        {
            var attribute = element.Attribute(attributeName);

            if (attribute == null)
            {
                return false;
            }

            // When attributeValue is null, only presence is tested; otherwise the value must match
            // exactly.
            return attributeValue == null ? true : attribute.Value == attributeValue;
        }

        public static void SetAttributeValue(this XElement element, string attributeName, string value)
        {
            var attribute = element.Attribute(attributeName);

            // An absent attribute is not created, so the element is left unchanged.
            if (attribute != null)
            {
                attribute.Value = value;
            }
        }
    }

    internal class Attribute
    {
        public string LocalName = string.Empty;
        public string Namespace = string.Empty;
        public string Value = string.Empty;
        public string Prefix = string.Empty;

        /// <summary>
        /// Assigns the four arguments in order to LocalName, Namespace, Value and Prefix.
        /// </summary>
        public Attribute(string l, string n, string v, string p)
        {
            LocalName = l;
            Namespace = n;
            Value = v;
            Prefix = p;
        }
    }
}
