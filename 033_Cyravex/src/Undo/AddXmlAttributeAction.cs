using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents an action that adds <see cref="XAttribute"/> to <see cref="XElement"/> structures.
    /// </summary>
    public class AddXmlAttributeAction : IPatchAddAction<XElement, string, string, IEnumerable<Tuple<XElement, XAttribute>>>
    {
        /// <summary>
        /// Adds <see cref="XAttribute"/> to <see cref="XElement"/> structures.
        /// </summary>
        /// <param name="patch">The patch executing the action.</param>
        /// <param name="location">The XPath querying the <see cref="XElement"/> items to add the attribute to. E.g. "//*".</param>
        /// <param name="attribute">The name of the attribute or "name=value" assignment to add.</param>
        /// <param name="added">The attributes added to the value.</param>
        /// <returns>The <see cref="XElement"/> the attribute is added to.</returns>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null or the <paramref name="location"/> or <paramref name="attribute"/> is empty.</exception>
        public XElement Execute(AbstractPatch<XElement> patch, string location, string attribute, out IEnumerable<Tuple<XElement, XAttribute>> added)
        {
            if(null == patch)
                throw new ArgumentNullException("patch");
            if (string.IsNullOrEmpty(location))
                throw new ArgumentNullException("location");
            if (string.IsNullOrEmpty(attribute))
                throw new ArgumentNullException("attribute");

            // Splits on '='. "a=b" gives name "a" and value "b". "a" gives an empty value. "a=b=c"
            // gives value "b" and drops "c".
            var assignmentValues = attribute.Split(new[] {'='});
            var attrName = assignmentValues[0];
            var attrValue = 1 < assignmentValues.Length ? assignmentValues[1] : string.Empty;

            // If no element matches, nothing is added and the out list is empty.
            var elementNodes = patch.Value.XPathSelectElements(location);
            var addedTuples = new List<Tuple<XElement, XAttribute>>();
            foreach (XElement elementNode in elementNodes)
            {
                // A fresh XAttribute is made per element. XElement.Add throws if the element
                // already has an attribute with that name.
                var attr = new XAttribute(attrName, attrValue);
                elementNode.Add(attr);
                // Each element/attribute pair is recorded so the addition can be reverted per
                // element.
                addedTuples.Add(new Tuple<XElement, XAttribute>(elementNode, attr));
            }

            added = addedTuples;
            return patch.Value;
        }
    }
}
