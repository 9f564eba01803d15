using Cyravex.Base.SelectionTool.Services;
using Cyravex.Structures;
using System;
using System.Linq;

namespace Cyravex.Base.SelectionTool.Helper
{
    /// <summary>
    /// Get-or-create helpers for structured context data: a lookup that finds nothing adds a new
    /// entry and returns it.
    /// </summary>
    public class StructuredContextServiceHelper
    {
        /// <summary>
        /// Gets the category with the provided name form the group. If it does not yet exist it will be created.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <returns>The category of the provided group with the provided name</returns>
        public static Category GetCategory(Group group, string name)
        {
            // Takes the first category with a matching name. The result of AddCategory is
            // returned, so it must return the added category.
            return group.Categories.FirstOrDefault(c => c.Name == name) ?? group.AddCategory(new Category(name));
        }

        /// <summary>
        /// Gets an element with the provided id from a category. If it does not yet exist it will be created.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="id">The id of the element to get</param>
        /// <returns>The element from the category with the given ID</returns>
        public static Element GetElementById(Category category, string id)
        {
            return GetElement(category, id);
        }

        /// <summary>
        /// Gets an element with the provided id from a category. If it does not yet exist it will be created.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="elementId">The optional id of the element to look for.</param>
        /// <param name="elementName">The optional name of the element to look for.</param>
        /// <param name="elementType">The optional type of the element to look for.</param>
        /// <returns>The element from the category with the given ID, name or type</returns>
        /// <exception cref="System.ArgumentNullException">category</exception>
        public static Element GetElement(Category category, string elementId = null, string elementName = null, string elementType = null)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            if (string.IsNullOrEmpty(elementId) && string.IsNullOrEmpty(elementName) && string.IsNullOrEmpty(elementType))
            {
                throw new ArgumentException("at least one of the arguments elementId, elementName or elementType must be set");
            }

            // An empty criterion never matches, so empty strings do not select elements that have
            // empty values.
            Func<Element, bool> equalsId = string.IsNullOrEmpty(elementId) ? (Func<Element, bool>)(e => false) : e => e.Id == elementId;
            Func<Element, bool> equalsName = string.IsNullOrEmpty(elementName) ? (Func<Element, bool>)(e => false) : e => e.Name == elementName;
            Func<Element, bool> equalsType = string.IsNullOrEmpty(elementType) ? (Func<Element, bool>)(e => false) : e => e.Type == elementType;

            // Any single match is enough, e.g. an element with the same type but a different id is
            // returned.
            Element foundElement = category.Elements.FirstOrDefault(e => equalsId(e) || equalsName(e) || equalsType(e));

            if (null == foundElement)
            {
                // The new element gets all three values as passed, including the null ones.
                foundElement = new StructuredContextFactory().CreateElement(elementId, elementName, elementType);
                category.AddElement(foundElement);
            }

            return foundElement;
        }

        /// <summary>
        /// Gets the group with the provided name from the context. If it does not yet exist it will be created.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="name">The name.</param>
        /// <returns>The group from the context with the given name</returns>
        public static Group GetGroup(StructuredContext context, string name)
        {
            // Matching is by exact name; the group name is not checked for null.
            return context.Groups.FirstOrDefault(g => g.Name == name) ?? context.AddGroup(new Group(name));
        }

        /// <summary>
        /// Gets the structured context with the provided <paramref name="name"/> from the structured context service. If it does not yet exist it will be created.
        /// </summary>
        /// <param name="serivce">The Service.</param>
        /// <param name="name">The name.</param>
        /// <returns>The structured context with the provided name</returns>
        /// <exception cref="System.ArgumentNullException">serivce
        /// or
        /// name</exception>
        public static StructuredContext GetStructuredContext(IStructuredContextService serivce, string name)
        {
            if (serivce == null)
            {
                throw new ArgumentNullException("serivce");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
        
            // Name matching is exact; a missing context is created and registered with the
            // container before it is returned.
            StructuredContext context = serivce.StructuredContextContainer.Contexts.FirstOrDefault(c => c.Name == name);

            if (null == context)
            {
                context = new StructuredContext(name);
                serivce.StructuredContextContainer.AddContext(context);
            }

            return context;
        }
    }
}
