/*
 * Removes a named attribute from every element an XPath selects, optionally only where the
 * attribute has a given value. Each removal is reported as an element and attribute pair, so the
 * attribute can be put back on its former owner.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyravex.Undo
{
    public class RemoveXmlAttributeAction : IPatchRemoveAction<XElement, string, string, IEnumerable<Tuple<XElement, XAttribute>>>
    {
        public XElement Execute(AbstractPatch<XElement> patch, string location, string attribute, out IEnumerable<Tuple<XElement, XAttribute>> removed)
        {
            if (null == patch)
            {
                throw new ArgumentNullException("patch");
            }

            if (string.IsNullOrEmpty(location))
            {
                throw new ArgumentNullException("location");
            }

            if (string.IsNullOrEmpty(attribute))
            {
                throw new ArgumentNullException("attribute");
            }

            // The spec is either a name or name=value. "id=5" removes id only where it equals 5,
            // while "id" or "id=" removes it whatever its value.
            var parts = attribute.Split('=');
            var attributeName = parts[0];
            var attributeValue = 1 < parts.Length ? parts[1] : string.Empty;

            var removedAttributes = new List<Tuple<XElement, XAttribute>>();
            foreach (var node in patch.Value.XPathSelectElements(location))
            {
                var foundAttribute = node.Attribute(attributeName);
                if (null == foundAttribute)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(attributeValue) && attributeValue != foundAttribute.Value)
                {
                    continue;
                }

                foundAttribute.Remove();
                // The removed attribute object keeps its name and value after Remove, so the pair
                // holds what a re-add needs.
                removedAttributes.Add(new Tuple<XElement, XAttribute>(node, foundAttribute));
            }
            removed = removedAttributes;

            return patch.Value;
        }
    }
}
