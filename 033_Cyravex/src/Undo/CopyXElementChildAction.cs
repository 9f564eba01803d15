/*
 * Copies one named property from each XPath-selected source element onto the matching children of
 * a single target element, editing the patch's XML tree in place. For each source, a
 * caller-supplied function derives an identifier, and a predicate picks target children by it.
 * Each target's properties child then either gets a new property or has an existing one's text
 * overwritten. Every write is reported through the out list, as Add with no old text or as Change
 * with the previous text, which is what a rollback needs to restore the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyravex.Graph;

namespace Cyravex.Undo
{
    public class CopyXElementChildAction : IPatchCopyXElementChildAction<string, string>
    {
        public XElement Execute(AbstractPatch<XElement> patch, string sourceLocation, string sourceChildElement, Func<XElement, string> targetIdentifierInSource, string targetLocation, string targetChildElement, Func<XElement, string, bool> targetIdPredicate, out IEnumerable<Tuple<ActionType, XElement, string>> targetElementTuple)
        {
            if (null == patch)
            {
                throw new ArgumentNullException("patch");
            }

            if (string.IsNullOrEmpty(sourceLocation))
            {
                throw new ArgumentNullException("sourceLocation");
            }

            if (string.IsNullOrEmpty(sourceChildElement))
            {
                throw new ArgumentNullException("sourceChildElement");
            }

            if (string.IsNullOrEmpty(targetLocation))
            {
                throw new ArgumentNullException("targetLocation");
            }

            // ToList fixes the set of source elements before the loop starts writing into the same
            // tree.
            var elements = patch.Value.XPathSelectElements(sourceLocation).ToList();
            // Only the first element the target path selects is used, and its direct children are
            // the candidate targets.
            var xElement = patch.Value.XPathSelectElement(targetLocation);
            if (null == xElement)
            {
                throw new ArgumentOutOfRangeException("targetLocation");
            }

            // Every write is recorded in order; the list stays empty if no source has the property
            // or no target matches.
            var changes = new List<Tuple<ActionType, XElement, string>>();
            targetElementTuple = changes;
            foreach (var element in elements)
            {
                var propertyValue = XElementHelper.GetPropertyValue(element, sourceChildElement);
                if (null == propertyValue)
                {
                    continue;
                }

                var targetId = targetIdentifierInSource(element);
                if (null == targetId)
                {
                    continue;
                }

                // When several targets match, each write is added, so the inverse can undo them all.
                foreach (var targetElement in xElement.Elements().Where(e => targetIdPredicate(e, targetId)))
                {
                    // A target without a properties child stops the whole call with an
                    // XmlException; writes already made to earlier targets remain in the tree.
                    var propertyElements = targetElement.Element("properties");
                    if (null == propertyElements)
                    {
                        throw new XmlException("missing properties element");
                    }

                    var oldValue = XElementHelper.GetProperty(targetElement, targetChildElement);

                    if (null == oldValue)
                    {
                        var newElement = XElementHelper.CreateProperty(targetChildElement, propertyValue);

                        propertyElements.Add(newElement);
                        changes.Add(new Tuple<ActionType, XElement, string>(ActionType.Add, newElement, null));
                    }
                    else
                    {
                        // Example: the source value is "blue" and the target already holds "red";
                        // the text becomes "blue" and the tuple keeps "red" for the undo.
                        var oldValueTxt = oldValue.Value;
                        oldValue.Value = propertyValue;

                        changes.Add(new Tuple<ActionType, XElement, string>(ActionType.Change, oldValue, oldValueTxt));
                    }
                }
            }

            return patch.Value;
        }
    }
}
