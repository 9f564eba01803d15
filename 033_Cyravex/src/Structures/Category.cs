/*
 * A named category that holds a list of Elements and reports changes to it. Its name lives in the
 * inherited key/value Properties. The element list is created on first use and hooked to
 * CollectionChanged. Each added element is also hooked through ObjectChanged. Both list changes
 * and element changes are passed on through OnObjectChanged, so a listener on the category sees
 * changes from its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;

namespace Cyravex.Structures
{
    [DebuggerDisplay("Name={Name}")]
    public class Category : KeyValueContainer<string, object>, IStructuredContextItem, IEquatable<Category>
    {
        /// <summary>
        /// A null or empty name throws ArgumentNullException, so a newly built category always has
        /// a non-empty Name.
        /// </summary>
        public Category(string name)
        {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException("name");
            }

            Name = name;
        }

        public Element AddElement(Element element)
        {
            if (null == element) {
                throw new ArgumentNullException("element");    
            }

            // Duplicates are found with Element.Equals, which compares properties rather than
            // references, so a different instance with identical properties is also rejected.
            if (InternalElements.Any(e => e.Equals(element))) {
                throw new ArgumentException("element exists");
            }

            InternalElements.Add(element);
            // The subscription lets changes to this element's own properties reach listeners of
            // the category; adding the element to the list has already raised a collection event.
            element.ObjectChanged += OnElementObjectChanged;

            return element;
        }

        /// <summary>
        /// Removes the category's own properties, including the Name entry, and every element's
        /// properties, and then empties the list. The ObservableCollection raises a change event
        /// for this, which OnElementsCollectionChanged passes on.
        /// </summary>
        public void Clear()
        {
            Properties.Clear();

            foreach (var element in Elements) {
                element.Properties.Clear();
            }

            InternalElements.Clear();
        }

        public void Dispose()
        {
            base.Dispose();

            // Elements goes through InternalElements, which creates the collection if needed, so
            // _elements is non-null by the time its handler is removed below.
            foreach (var element in Elements) {
                element.Dispose();
                element.ObjectChanged -= OnElementObjectChanged;
            }

            InternalElements.Clear();

            _elements.CollectionChanged -= OnElementsCollectionChanged;
        }

        public IEnumerable<Element> Elements {
            get { return InternalElements; }
        }

        /// <summary>
        /// Two categories are equal when their names match, their element counts match and each of
        /// these elements has an equal element in the other. For example, {a,b} and {b,a} are
        /// equal, and {a,b} and {a} fail the count check.
        /// </summary>
        public bool Equals(Category other)
        {
            if (Name != other.Name) {
                return false;
            }

            if (InternalElements.Count != other.Elements.Count()) {
                return false;
            }

            foreach (var element in Elements) {
                if (other.Elements.FirstOrDefault(e => e.Equals(element)) == null) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Created lazily. The CollectionChanged handler is attached exactly once, when the
        /// collection is first created.
        /// </summary>
        private IList<Element> InternalElements
        {
            get
            {
                if (null == _elements) {
                    _elements = new ObservableCollection<Element>();
                    _elements.CollectionChanged += OnElementsCollectionChanged;
                }

                return _elements;
            }
        }

        /// <summary>
        /// Name is stored as the Properties entry keyed "Name", so it changes together with
        /// Properties, for example on Clear.
        /// </summary>
        public string Name
        {
            get { return Properties.GetKeyValue(PropertyNames.Name) as string; }
            set { Properties.SetKeyValue(PropertyNames.Name, value); }
        }

        private void OnElementsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The event carries the category, the current elements and the original collection
            // arguments.
            OnObjectChanged(this, new ObjectChangedEventArgs(this, Elements, e));
        }

        protected virtual void OnElementObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // Wraps the element's event so that it is raised from this category.
            OnObjectChanged(this, new ObjectChangedEventArgs(e));
        }

        public void RemoveElement(Element element)
        {
            if (null == element) {
                throw new ArgumentNullException("element");
            }

            // Any and ObservableCollection.Remove both match by the element's IEquatable equality,
            // so a property-equal instance is enough to match. An element that is not present is
            // ignored without an error.
            if (InternalElements.Any(e => e.Equals(element))) {
                element.ObjectChanged -= OnElementObjectChanged;
                InternalElements.Remove(element);
            }
        }

        public struct PropertyNames
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Type = "Type";
        }

        private ObservableCollection<Element> _elements;
    }
}
