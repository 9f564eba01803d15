/*
 * Patch action that adds a Category to a Group. It checks that the patch and location are present,
 * requires the location to be a Group and the item a Category, and then changes that group in
 * place.
 */
using System;
using Cyravex.Undo;

namespace Cyravex.Structures
{
    public class AddCategoryAction : IPatchAction<StructuredContextContainer, object, IStructuredContextItem>
    {
        public StructuredContextContainer Execute(AbstractPatch<StructuredContextContainer> patch, object location, IStructuredContextItem contextItem)
        {
            if (null == patch) {
                throw new ArgumentNullException("patch");
            }

            if (null == location) {
                throw new ArgumentNullException("location");
            }

            var group = location as Group;
            if (!(location is Group)) {
                throw new ArgumentException("location is not of type Group");
            }

            // A null item or any other IStructuredContextItem fails this cast and throws.
            var category = contextItem as Category;
            if (null == category) {
                throw new ArgumentException("value is not of type Category");
            }

            // The location object itself is changed, and patch.Value is returned as it is.
            group.AddCategory(category);

            return patch.Value;
        }
    }
}
