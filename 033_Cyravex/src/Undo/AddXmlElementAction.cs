/*
 * Appends a new element, built by XElementHelper.CreateXElement from a name and key-value
 * properties, as a child of the element an XPath picks inside the patch's value. It returns that
 * same value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyravex.Graph;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents an action that patches an xml element action.
    /// </summary>
    public class AddXmlElementAction : IPatchAddAction<XElement, string, Tuple<string, IEnumerable<KeyValuePair<string, object>>>>
    {
        public XElement Execute(AbstractPatch<XElement> patch, string location, Tuple<string, IEnumerable<KeyValuePair<string, object>>> nameAndPropertiesTuple)
        {
            if (null == patch)
                throw new ArgumentNullException("patch");
            if (string.IsNullOrEmpty(location))
                throw new ArgumentNullException("location");

            // The location must contain an '@', as in //node[@id='a']; a location without one
            // throws ArgumentOutOfRangeException before any query.
            var splitLocation = location.Split(new[] {'@'});
            if (2 > splitLocation.Length)
                throw new ArgumentOutOfRangeException("location");

            // XPathSelectElement takes only the first match; no match throws instead of adding
            // nothing.
            var targetNode = patch.Value.XPathSelectElement(location);
            if(null == targetNode)
                throw new ArgumentOutOfRangeException("location");

            var newNode = XElementHelper.CreateXElement(nameAndPropertiesTuple.Item1, nameAndPropertiesTuple.Item2);
            targetNode.Add(newNode);

            return patch.Value;
        }
    }
}
