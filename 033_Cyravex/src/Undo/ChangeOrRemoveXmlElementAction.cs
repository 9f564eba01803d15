using System;
using System.Xml.Linq;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents an action that changes or removes <see cref="XElement"/> data.
    /// </summary>
    public class ChangeOrRemoveXmlElementAction : IPatchRemoveAction<XElement, Tuple<ActionType, XElement, string>, string, Tuple<ActionType, XElement, string>>
    {
        /// <summary>
        /// Removes or changes the value of the specified <see cref="XElement"/>.
        /// </summary>
        /// <param name="patch">The patch executing the action.</param>
        /// <param name="targetElementTuple">The location and the desired value to change into.</param>
        /// <param name="attributeValue">The value of the specified target element.</param>
        /// <param name="removed">Returns the removed element's value.</param>
        /// <returns>The value with the change.</returns>
        public XElement Execute(AbstractPatch<XElement> patch, Tuple<ActionType, XElement, string> targetElementTuple, string attributeValue, out Tuple<ActionType, XElement, string> removed)
        {
            if (null == patch)
                throw new ArgumentNullException("patch");
            if (null == targetElementTuple)
                throw new ArgumentNullException("targetElementTuple");

            var currentValue = targetElementTuple.Item2.Value;
            // Item1 is the recorded action, Item2 the element and Item3 its previous value. Any
            // other ActionType leaves the document unchanged.
            switch(targetElementTuple.Item1) // ActionType
            {
                case ActionType.Add: // was add, remove again
                    // XElement.Remove throws if the element has already been detached from its
                    // parent.
                    targetElementTuple.Item2.Remove();
                    break;
                case ActionType.Change: // was change, change back
                    targetElementTuple.Item2.Value = targetElementTuple.Item3;
                    break;
            }

            // The value the element held before this call is passed back as the removed value.
            removed = new Tuple<ActionType, XElement, string>(ActionType.Change, targetElementTuple.Item2, currentValue); // nothing was removed, ActionType.Change will be the correct inverse action
            return patch.Value;
        }
    }
}
