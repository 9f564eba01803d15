/*
 * Detaches every element an XPath selects from the patch's tree and reports them through the out
 * list, in selection order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyravex.Undo
{
    public class RemoveXmlElementFromXPathAction : IPatchRemoveAction<XElement, string, string, IEnumerable<XElement>>
    {
        public XElement Execute(AbstractPatch<XElement> patch, string location, string attributeValue, out IEnumerable<XElement> removed)
        {
            if (null == patch)
            {
                throw new ArgumentNullException("patch");
            }

            if (string.IsNullOrEmpty(location))
            {
                throw new ArgumentNullException("location");
            }

            // ToList takes the whole selection before any removal, so detaching nodes cannot
            // disturb the XPath enumeration.
            var elements = patch.Value.XPathSelectElements(location).ToList();
            var removedElements = new List<XElement>();
            foreach (var element in elements)
            {
                element.Remove();
                // Removed elements keep their own content and attributes.
                removedElements.Add(element);
            }
            removed = removedElements;

            return patch.Value;
        }
    }
}
