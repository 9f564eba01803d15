/*
 * Patch action that removes a StructuredContext from the container held in the patch. The location
 * must be non-null, but it is not read after that check. The item must be a StructuredContext.
 */
using System;
using Cyravex.Undo;

namespace Cyravex.Structures
{
    public class RemoveStructuredContextAction : IPatchAction<StructuredContextContainer, object, IStructuredContextItem>
    {
        public StructuredContextContainer Execute(AbstractPatch<StructuredContextContainer> patch, object location, IStructuredContextItem contextItem)
        {
            if (null == patch) {
                throw new ArgumentNullException("patch");
            }

            if (null == location) {
                throw new ArgumentNullException("location");
            }

            var context = contextItem as StructuredContext;
            if (null == context) {
                throw new ArgumentException("value is not of type StructuredContext");
            }

            // The change goes straight into patch.Value, and that same container is returned.
            patch.Value.RemoveContext(context);

            return patch.Value;
        }
    }
}
