/*
 * Patch action that removes an Element from a Category. It checks that the patch and location are
 * present, requires the location to be a Category and the item an Element, and then changes that
 * category in place.
 */
using System;
using Cyravex.Undo;

namespace Cyravex.Structures
{
    public class RemoveElementAction : IPatchAction<StructuredContextContainer, object, IStructuredContextItem>
    {
        public StructuredContextContainer Execute(
            AbstractPatch<StructuredContextContainer> patch,
            object location, IStructuredContextItem contextItem)
        {
            if (null == patch) {
                throw new ArgumentNullException("patch");
            }

            if (null == location) {
                throw new ArgumentNullException("location");
            }

            var category = location as Category;
            if (!(location is Category)) {
                throw new ArgumentException("location is not of type Category");
            }

            // A null item or any other item type fails this cast and throws.
            var element = contextItem as Element;
            if (null == element) {
                throw new ArgumentException("value is not of type Element");
            }

            // Category.RemoveElement matches elements by their properties and ignores an element
            // that is not present.
            category.RemoveElement(element);

            return patch.Value;
        }

        public string Value { get; set; }
    }
}
