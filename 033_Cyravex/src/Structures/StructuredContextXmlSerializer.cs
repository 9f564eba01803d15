/*
 * Converts between a StructuredContextContainer object tree and XML shaped as
 * contexts/context/groups/group/categories/category/elements/element. Properties elements hold
 * key/value pairs at context, category and element level. Deserialization walks the tree top-down
 * with one Deserialize method per element kind; each checks the element name, creates its object
 * through the supplied factory, then fills in the children. Serialization mirrors this, building
 * XElements from the model. Names, ids and types travel as attributes and everything else as
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Xml;

namespace Cyravex.Structures
{
    /// <summary>
    ///   A helper for de- and serialize XML to StructuredContext objects.
    /// </summary>
    public class StructuredContextXmlSerializer
    {
        #region Constants

        /// <summary>
        /// Element and attribute names shared by both directions, so renaming one makes XML written
        /// with the old name unreadable.
        /// </summary>
        public struct Xml
        {
            #region Nested Classes

            public struct Attributes
            {
                #region Properties

                /// <summary>
                /// Id, Name and Type also form the list handed to CreatePropertiesElement by every
                /// serialize method that writes properties.
                /// </summary>
                public const string Id = "Id";
                public const string Name = "Name";
                public const string Type = "Type";

                #endregion
            }

            public struct Elements
            {
                #region Properties

                /// <summary>
                /// Element names are compared as namespace-free, case-sensitive XNames, so
                /// &lt;Context&gt; or a namespaced context element is rejected.
                /// </summary>
                public const string Categories = "categories";
                public const string Category = "category";
                public const string Context = "context";
                public const string Contexts = "contexts";
                public const string Element = "element";
                public const string ElementsElement = "elements";
                public const string Group = "group";
                public const string Groups = "groups";
                public const string Key = "key";
                public const string Properties = "properties";
                public const string Property = "property";
                public const string Value = "value";

                #endregion
            }

            #endregion
        }

        #endregion

        #region Logic

        /// <summary>
        ///   Deserializes the given string to a <see cref="StructuredContextContainer" />.
        /// </summary>
        /// <param name="xml">The xml.</param>
        /// <param name="factory">The registry.</param>
        /// <returns>The <see cref="StructuredContextContainer" />.</returns>
        /// <exception cref="System.ArgumentNullException">Is thrown when the given xml is null or empty</exception>
        public static StructuredContextContainer Deserialize(string xml, AbstractStructuredContextFactory factory)
        {
            // Empty xml throws ArgumentNullException as well as null xml. Malformed text makes
            // XElement.Parse throw an XmlException.
            if (string.IsNullOrEmpty(xml))
            {
                throw new ArgumentNullException("xml");
            }

            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            // parse xml to an XContainer
            var element = XElement.Parse(xml);

            // deserialize the container
            return DeserializeStructuredContextContainer(element, factory);
        }

        /// <summary>
        ///   Deserializes the specified element to a <see cref="StructuredContextContainer" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="factory">The factory.</param>
        /// <returns>The <see cref="StructuredContextContainer" />.</returns>
        /// <exception cref="ArgumentNullException">
        ///   Is thrown when the given element is null or the given registry
        ///   is null
        /// </exception>
        public static StructuredContextContainer Deserialize(XElement element, AbstractStructuredContextFactory factory)
        {
            // Entry point for an already parsed tree; after the null checks it follows the same
            // path as the string overload.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return DeserializeStructuredContextContainer(element, factory);
        }

        /// <summary>
        ///   Deserializes Category objects from that <see cref="XElement" />.
        /// </summary>
        /// <param name="element">The element that contains category elements.</param>
        /// <param name="group">The group that will get added the resulting categories.</param>
        /// <param name="factory">The registry.</param>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no <see cref="Xml.Elements.Categories" />
        ///   element.
        /// </exception>
        protected static void DeserializeCategories(XElement element, Group group,
                                                    AbstractStructuredContextFactory factory)
        {
            // Every child element is treated as a category. Any other kind of child makes
            // DeserializeCategory throw ArgumentException, which aborts the whole deserialization.
            if (Xml.Elements.Categories != element.Name)
            {
                throw new ArgumentException("element is not a categories XML element");
            }

            foreach (var categoryElement in element.Elements())
            {
                // Categories are added to the group in document order.
                group.AddCategory(DeserializeCategory(categoryElement, factory));
            }
        }

        /// <summary>
        ///   Deserializes a <see cref="Category" /> from that <see cref="XElement" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="factory">The registry.</param>
        /// <returns>The <see cref="Category" /> of the given element.</returns>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no <see cref="Xml.Elements.Category" />
        ///   element.
        /// </exception>
        /// <exception cref="KeyNotFoundException">Is thrown, when a given key&#39;s value isn&#39;t found.</exception>
        /// <exception cref="StructuredContextSerializeException">
        ///   Is thrown when the given category element has no
        ///   <see cref="Xml.Attributes.Name" />
        /// </exception>
        protected static Category DeserializeCategory(XElement element, AbstractStructuredContextFactory factory)
        {
            // A Name attribute is required, but an empty value passes because only a missing
            // attribute throws.
            if (Xml.Elements.Category != element.Name)
            {
                throw new ArgumentException("element is not a category XML element");
            }

            // create the category
            var categoryNameAttribute = element.Attribute(Xml.Attributes.Name);
            if (categoryNameAttribute == null)
            {
                throw new StructuredContextSerializeException("category has no name");
            }

            // The category is created before its children, so properties and elements can be added
            // to it directly.
            var category = factory.CreateCategory(categoryNameAttribute.Value);

            // deserialize the properties
            var propertiesElement = element.Elements(Xml.Elements.Properties).FirstOrDefault();
            // Only the first properties child is read. A missing one is allowed, and any further
            // properties elements are ignored.
            if (propertiesElement != null)
            {
                DeserializeProperties(propertiesElement, category, factory);
            }

            // deserialize the elements
            var elementsElement = element.Elements(Xml.Elements.ElementsElement).FirstOrDefault();
            // Likewise, only the first elements child is used, and it is optional.
            if (elementsElement != null)
            {
                DeserializeElements(elementsElement, category, factory);
            }

            return category;
        }

        protected static Element DeserializeElement(XElement element, AbstractStructuredContextFactory factory)
        {
            // Unlike categories, elements carry their identity in attributes rather than in a
            // required name.
            if (Xml.Elements.Element != element.Name)
            {
                throw new ArgumentException("element is not a element XML element");
            }

            // get id, name and type properties
            var idValue = element.GetAttributeValue(Xml.Attributes.Id);
            var nameValue = element.GetAttributeValue(Xml.Attributes.Name);
            var typeValue = element.GetAttributeValue(Xml.Attributes.Type);

            // Id, name and type are read through GetAttributeValue and passed to the factory
            // exactly as returned, even for attributes that are absent.
            var myElement = factory.CreateElement(idValue, nameValue, typeValue);

            // deserialize the properties and add them to the element
            var propertiesElement = element.Elements(Xml.Elements.Properties).FirstOrDefault();
            // An element has no nested children other than its properties.
            if (propertiesElement != null)
            {
                DeserializeProperties(propertiesElement, myElement, factory);
            }

            return myElement;
        }

        protected static void DeserializeElements(XElement element, Category category,
                                                  AbstractStructuredContextFactory factory)
        {
            // As with categories, every child must be an element element, or DeserializeElement
            // throws.
            if (Xml.Elements.ElementsElement != element.Name)
            {
                throw new ArgumentException("element is not a elements XML element");
            }

            foreach (var elementElement in element.Elements())
            {
                category.AddElement(DeserializeElement(elementElement, factory));
            }
        }

        /// <summary>
        ///   Deserializes Group objects from that <see cref="XElement" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="context">The context that will get added the resulting groups.</param>
        /// <param name="factory">The registry.</param>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no <see cref="Xml.Elements.Groups" />
        ///   element.
        /// </exception>
        protected static void DeserializeGroups(XElement element, StructuredContext context,
                                                AbstractStructuredContextFactory factory)
        {
            // Every child of groups must be a group element, or DeserializeGroup throws.
            if (Xml.Elements.Groups != element.Name)
            {
                throw new ArgumentException("element is not a groups XML element");
            }

            foreach (var groupElement in element.Elements())
            {
                context.AddGroup(DeserializeGroup(groupElement, factory));
            }
        }

        /// <summary>
        ///   Deserializes a <see cref="Group" /> from that <see cref="XElement" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="factory">The registry.</param>
        /// <returns>The <see cref="StructuredContext" /> of the given element.</returns>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no <see cref="Xml.Elements.Group" />
        ///   element.
        /// </exception>
        /// <exception cref="StructuredContextSerializeException">
        ///   Is thrown when the given group element has no
        ///   <see cref="Xml.Attributes.Name" /> or has no categories element.
        /// </exception>
        protected static Group DeserializeGroup(XElement element, AbstractStructuredContextFactory factory)
        {
            if (Xml.Elements.Group != element.Name)
            {
                throw new ArgumentException("element is not a group XML element");
            }

            // create the group
            var groupNameAttribute = element.Attribute(Xml.Attributes.Name);
            // A group name is mandatory, as for categories and contexts.
            if (groupNameAttribute == null)
            {
                throw new StructuredContextSerializeException("group has no name");
            }

            var group = factory.CreateGroup(groupNameAttribute.Value);

            // deserialize the categories
            var categoriesElements = element.Elements(Xml.Elements.Categories);
            if (categoriesElements == null)
            {
                throw new StructuredContextSerializeException("group has no categories element");
            }

            // Unlike category and context, every categories child is read, not just the first.
            // Categories from several such elements all go into this one group, and a group with
            // no categories element comes out empty.
            foreach (var categoriesElement in categoriesElements)
            {
                DeserializeCategories(categoriesElement, group, factory);
            }

            return group;
        }

        protected static void DeserializeProperties(XElement element, KeyValueContainer<string, object> container,
                                                    AbstractStructuredContextFactory factory)
        {
            // Overload for object-valued containers: each string pair is widened through Normalize
            // before it is added.
            if (Xml.Elements.Properties != element.Name)
            {
                throw new ArgumentException("element is not a properties XML element");
            }

            foreach (var propertyElement in element.Elements())
            {
                // Properties are added in document order.
                container.Properties.Add(
                    Normalize(DeserializeProperty(propertyElement, factory)));
            }
        }

        protected static void DeserializeProperties(XElement element, KeyValueContainer<string, string> container,
                                                    AbstractStructuredContextFactory factory)
        {
            // String-valued twin of the overload above; pairs are added exactly as read.
            if (Xml.Elements.Properties != element.Name)
            {
                throw new ArgumentException("element is not a properties XML element");
            }

            foreach (var propertyElement in element.Elements())
            {
                container.Properties.Add(DeserializeProperty(propertyElement, factory));
            }
        }

        /// <summary>
        ///   Deserializes a key-value pair from a property element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="factory">The registry.</param>
        /// <returns>The key value pair of the desrialized properties element.</returns>
        /// <exception cref="StructuredContextSerializeException">
        ///   Is thrown if the given element doesn&#39;t contains key- or
        ///   -value elements.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no <see cref="Xml.Elements.Property" />
        ///   element.
        /// </exception>
        protected static KeyValuePair<string, string> DeserializeProperty(XElement element,
                                                                          AbstractStructuredContextFactory factory)
        {
            if (Xml.Elements.Property != element.Name)
            {
                throw new ArgumentException("element is not a property XML element");
            }

            // Only the first key child and the first value child count; extra ones are ignored.
            var keyElement = element.Elements(Xml.Elements.Key).FirstOrDefault();
            if (keyElement == null)
            {
                throw new StructuredContextSerializeException("missing property key");
            }

            var valueElement = element.Elements(Xml.Elements.Value).FirstOrDefault();
            if (valueElement == null)
            {
                throw new StructuredContextSerializeException("missing property value");
            }

            // Key and value are each element's text content, so any markup nested inside them is
            // flattened to its concatenated text.
            return new KeyValuePair<string, string>(keyElement.Value, valueElement.Value);
        }

        /// <summary>
        ///   Deserializes a <see cref="StructuredContext" /> from that <see cref="XElement" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="factory">The registry.</param>
        /// <returns>The <see cref="StructuredContext" /> of the given element.</returns>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no
        ///   <see cref="Xml.Elements.Context" /> element.
        /// </exception>
        /// <exception cref="StructuredContextSerializeException">
        ///   Is thrown when the given context element has no
        ///   <see cref="Xml.Attributes.Name" />
        /// </exception>
        protected static StructuredContext DeserializeStructuredContext(XElement element,
                                                                        AbstractStructuredContextFactory factory)
        {
            if (Xml.Elements.Context != element.Name)
            {
                throw new ArgumentException("element is not a context XML element");
            }

            // create the context
            var contextNameAttribute = element.Attribute(Xml.Attributes.Name);
            // A context name is required.
            if (contextNameAttribute == null)
            {
                throw new StructuredContextSerializeException("context has no name");
            }

            // The context is created first, and its groups and then its properties are attached to
            // it.
            var context = factory.CreateStructuredContext(contextNameAttribute.Value);

            // deserialize the groups
            var groupsElement = element.Elements(Xml.Elements.Groups).FirstOrDefault();
            // Groups are optional; a context without a groups element ends up with no groups.
            if (groupsElement != null)
            {
                DeserializeGroups(groupsElement, context, factory);
            }

            // deserialize the properties
            var propertiesElement = element.Element(Xml.Elements.Properties);
            // Element() returns the first match, like FirstOrDefault above. Which
            // DeserializeProperties overload runs depends on the property value type of
            // StructuredContext.
            if (propertiesElement != null)
            {
                DeserializeProperties(propertiesElement, context, factory);
            }

            return context;
        }

        /// <summary>
        ///   Deserializes a <see cref="StructuredContextContainer" /> from that <see cref="XElement" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="factory">The registry.</param>
        /// <returns>The <see cref="StructuredContextContainer" /> of the given element.</returns>
        /// <exception cref="ArgumentException">
        ///   Is thrown when the give element is no
        ///   <see cref="Xml.Elements.Contexts" /> element.
        /// </exception>
        protected static StructuredContextContainer DeserializeStructuredContextContainer(XElement element,
                                                                                          AbstractStructuredContextFactory
                                                                                              factory)
        {
            // The root must be a contexts element; anything else fails before the factory is used.
            if (Xml.Elements.Contexts != element.Name)
            {
                throw new ArgumentException("element is not a contexts XML element");
            }

            var container = factory.CreateStructuredContextContainer();

            // Children are filtered by name, so non-context children of the root are skipped
            // silently. This differs from the stricter loops for groups, categories and elements.
            var contextElements = element.Elements(Xml.Elements.Context);
            foreach (var contextElement in contextElements)
            {
                var context = DeserializeStructuredContext(contextElement, factory);
                // Contexts are added to the container in document order.
                container.AddContext(context);
            }

            return container;
        }

        /// <summary>
        ///   Normalizes the specified key value pair.
        /// </summary>
        /// <param name="kvp">The key value pair.</param>
        /// <returns>The normalized key value pair.</returns>
        public static KeyValuePair<string, object> Normalize(KeyValuePair<string, string> kvp)
        {
            // Only widens the value to object; nothing is parsed, so the value stays a string.
            return new KeyValuePair<string, object>(kvp.Key, kvp.Value);
        }

        /// <summary>
        ///   Serializes the given <see cref="StructuredContextContainer" />.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>The serialized <see cref="XContainer" />.</returns>
        /// <exception cref="System.ArgumentNullException">Is thrown when the given context container is null</exception>
        public static XElement Serialize(StructuredContextContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            // An empty container gives an empty contexts element, which Deserialize reads back as
            // an empty container.
            return new XElement(Xml.Elements.Contexts,
                                container.Contexts.Select(context => SerializeContext(context)).ToArray());
        }

        /// <summary>
        ///   Serializes the given structured context.
        /// </summary>
        /// <param name="context">The extended context.</param>
        /// <returns>The serialized context as xml element.</returns>
        protected static XElement Serialize(StructuredContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Writes a single context without the contexts wrapper. Deserialize does not accept
            // this output on its own, because it requires a contexts root.
            return SerializeContext(context);
        }

        protected static XElement SerializeCategories(Group group)
        {
            // Always writes a categories element, even for a group with no categories.
            return new XElement(Xml.Elements.Categories,
                                group.Categories.Select(category => SerializeCategory(category)).ToArray());
        }

        protected static XElement SerializeCategory(Category category)
        {
            // The Name attribute and an elements child are always written, even when the category
            // has no elements. Properties come after elements, which is fine because the reader
            // finds both children by name.
            var xml = new XElement(Xml.Elements.Category,
                                   new XAttribute(Xml.Attributes.Name, category.Name),
                                   SerializeElements(category));

            // The properties element is built by KeyValueContainerXmlSerializer from the category,
            // given the attribute names Id, Name and Type.
            var propertiesElement = KeyValueContainerXmlSerializer.CreatePropertiesElement(category,
                                                                                           new List<string>
                                                                                           {
                                                                                               Xml.Attributes.Id,
                                                                                               Xml.Attributes.Name,
                                                                                               Xml.Attributes.Type
                                                                                           });
            // Added only when it has at least one property, so an empty properties element is
            // never written. The reader treats a missing one as no properties, so the round trip
            // stays consistent.
            if (propertiesElement.HasElements)
            {
                xml.Add(propertiesElement);
            }

            return xml;
        }

        /// <summary>
        ///   Serializes the given context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected static XElement SerializeContext(StructuredContext context)
        {
            // The name attribute is always written, and a null context name makes the XAttribute
            // constructor throw.
            var element = new XElement(Xml.Elements.Context, new XAttribute(Xml.Attributes.Name, context.Name));

            // A groups element is written only when there is at least one group; the reader
            // accepts its absence.
            if (context.Groups.Any())
            {
                element.Add(SerializeGroups(context));
            }

            var propertiesElement = KeyValueContainerXmlSerializer.CreatePropertiesElement(context,
                                                                                           new List<string>
                                                                                           {
                                                                                               Xml.Attributes.Id,
                                                                                               Xml.Attributes.Name,
                                                                                               Xml.Attributes.Type
                                                                                           });
            // As for categories, the properties element is attached only when it is non-empty.
            if (propertiesElement.HasElements)
            {
                element.Add(propertiesElement);
            }

            return element;
        }

        protected static XElement SerializeElement(Element element)
        {
            // Unlike category, group and context, an element may have none of its attributes; each
            // one is written only when non-empty.
            var xml = new XElement(Xml.Elements.Element);

            if (!string.IsNullOrEmpty(element.Id))
            {
                xml.SetAttributeValue(Xml.Attributes.Id, element.Id);
            }

            if (!string.IsNullOrEmpty(element.Name))
            {
                xml.SetAttributeValue(Xml.Attributes.Name, element.Name);
            }

            if (!string.IsNullOrEmpty(element.Type))
            {
                xml.SetAttributeValue(Xml.Attributes.Type, element.Type);
            }

            var propertiesElement = KeyValueContainerXmlSerializer.CreatePropertiesElement(element,
                                                                                           new List<string>
                                                                                           {
                                                                                               Xml.Attributes.Id,
                                                                                               Xml.Attributes.Name,
                                                                                               Xml.Attributes.Type
                                                                                           });
            // Properties are attached only when present, matching the reader, which treats the
            // properties child as optional.
            if (propertiesElement.HasElements)
            {
                xml.Add(propertiesElement);
            }

            return xml;
        }

        protected static XElement SerializeElements(Category category)
        {
            // Elements are written in the category's enumeration order, which is the order they
            // are added back on deserialization.
            return new XElement(Xml.Elements.ElementsElement,
                                category.Elements.Select(element => SerializeElement(element)).ToArray());
        }

        protected static XElement SerializeGroup(Group group)
        {
            // The group name is always written, followed by the categories element from
            // SerializeCategories.
            return new XElement(Xml.Elements.Group,
                                new XAttribute(Xml.Attributes.Name, group.Name),
                                SerializeCategories(@group));
        }

        protected static XElement SerializeGroups(StructuredContext context)
        {
            // SerializeContext calls this only when the context has at least one group, so it
            // never produces an empty groups element there.
            return new XElement(Xml.Elements.Groups,
                                context.Groups.Select(group => SerializeGroup(group)).ToArray());
        }

        #endregion
    }
}
