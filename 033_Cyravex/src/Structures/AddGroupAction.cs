/*
 * Patch action that adds a Group to a StructuredContext. It checks that the patch and location are
 * present, requires the location to be a StructuredContext and the item a Group, and then changes
 * that context in place.
 */
using System;
using Cyravex.Undo;

namespace Cyravex.Structures
{
    public class AddGroupAction : IPatchAction<StructuredContextContainer, object, IStructuredContextItem>
    {
        public StructuredContextContainer Execute(AbstractPatch<StructuredContextContainer> patch, object location, IStructuredContextItem contextItem)
        {
            if (null == patch) {
                throw new ArgumentNullException("patch");
            }

            if (null == location) {
                throw new ArgumentNullException("location");
            }

            var context = location as StructuredContext;
            if (!(location is StructuredContext)) {
                throw new ArgumentException("location is not of type StructuredContext");
            }

            // A null item or any other item type fails this cast and throws.
            var group = contextItem as Group;
            if (null == group) {
                throw new ArgumentException("value is not of type Group");
            }

            // The location object itself is changed, and patch.Value is returned as it is.
            context.AddGroup(group);

            return patch.Value;
        }
    }
}
