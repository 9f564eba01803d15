using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents an action that replaces a given <see cref="XAttribute"/> with another.
    /// </summary>
    public class ReplaceXmlAttributeValueAction : IPatchReplaceAction<XElement, string, string>
    {
        /// <summary>
        /// Replaces a given <see cref="XAttribute"/> with a new value.
        /// </summary>
        /// <param name="patch">The patch executing the action.</param>
        /// <param name="location">The <see cref="XAttribute"/> of which the path was searched.</param>
        /// <param name="oldValue">The old value in the location's location path.</param>
        /// <param name="newValue">The new value that is use to replace all old XAttribute-values.</param>
        /// <returns>The modified value.</returns>
        /// <exception cref="ArgumentNullException">Thrown if one of the parameters is null or <paramref name="location" />, <paramref name="oldValue" /> or <paramref name="newValue" /> is empty.</exception>
        public XElement Execute(AbstractPatch<XElement> patch, string location, string oldValue, string newValue)
        {
            if (null == patch)
                throw new ArgumentNullException("patch");
            if (string.IsNullOrEmpty(location))
                throw new ArgumentNullException("location");
            if (string.IsNullOrEmpty(oldValue))
                throw new ArgumentNullException("oldValue");
            // Empty values are rejected, so this action cannot clear an attribute.
            if (string.IsNullOrEmpty(newValue))
                throw new ArgumentNullException("newValue");

            string s = string.Format("//*[@{0}]", location);
            // Only values that are exactly equal to oldValue, compared ordinally and
            // case-sensitively, are replaced.
            foreach (var element in patch.Value.XPathSelectElements(s)
                                         .Where(e => null != e.Attribute(location) && e.Attribute(location).Value == oldValue))
            {
                element.Attribute(location).Value = newValue;
            }

            return patch.Value;
        }
    }
}
