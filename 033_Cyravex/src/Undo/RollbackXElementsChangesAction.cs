using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents an action that rolls back changes to <see cref="XElement"/> structures.
    /// </summary>
    public class RollbackXElementsChangesAction : IPatchRollbackChangesAction<XElement, IEnumerable<Tuple<ActionType, XElement, string>>, string>
    {
        /// <summary>
        /// Executes the rollback of changes.
        /// </summary>
        /// <param name="patch">The patch executing the action.</param>
        /// <param name="changes">A sequence of changes that need to be undone.</param>
        /// <param name="attributeValue">The value of the current XAttribute.</param>
        /// <returns>The value with the changes reverted.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="patch" /> or <paramref name="changes" /> is null.</exception>
        public XElement Execute(AbstractPatch<XElement> patch, IEnumerable<Tuple<ActionType, XElement, string>> changes, string attributeValue)
        {
            if (null == patch)
                throw new ArgumentNullException("patch");
            if (null == changes)
                throw new ArgumentNullException("changes");

            // Changes are undone in the order of the sequence, not in reverse. For a Change, Item3
            // holds the value to restore. Any other ActionType is skipped.
            foreach (var tuple in changes)
            {
                switch (tuple.Item1) // ActionType
                {
                    case ActionType.Add: // was add, remove again
                        // XElement.Remove throws if the element has already been detached from its
                        // parent.
                        tuple.Item2.Remove();
                        break;
                    case ActionType.Change: // was change, change back
                        tuple.Item2.Value = tuple.Item3;
                        break;
                }
            }

            return patch.Value;
        }
    }
}
