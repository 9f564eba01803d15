/*
 * Tests the structured context tree (container, context, group, category, element): its searches
 * and removals, its change events, the XML round trip, and the patch actions that edit it. It also
 * covers the observable dictionary and the key-value containers behind the nodes. Build makes a
 * fresh single-branch tree for each test through StructuredContextFactory and the Add methods,
 * which return the node they added so the calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Collections.ObjectModel;
using Cyravex.ComponentModel;
using Cyravex.Structures;
using Xunit;

namespace Cyravex.Tests
{
    public class StructuresTests
    {
        /// <summary>
        /// Builds container &gt; context "ctx" &gt; group "grp" &gt; category "cat", with two
        /// elements of types A and B. It hands back the category through the out parameter so tests
        /// can reach the leaf level directly.
        /// </summary>
        static StructuredContextContainer Build(out Category category)
        {
            var factory = new StructuredContextFactory();
            var container = factory.CreateStructuredContextContainer();
            var context = container.AddContext(factory.CreateStructuredContext("ctx"));
            var group = context.AddGroup(factory.CreateGroup("grp"));
            category = group.AddCategory(factory.CreateCategory("cat"));
            category.AddElement(factory.CreateElement("1", "first", "A"));
            category.AddElement(factory.CreateElement("2", "second", "B"));
            return container;
        }

        [Fact]
        public void Tree_FindsAndRemovesElementsAndRejectsEqualDuplicates()
        {
            var container = Build(out var category);

            // The search returns the categories that hold an element matching the predicate; only
            // "cat" holds the type B element.
            Assert.Same(category, container.FindCategoriesWithElements(e => e.Type == "B").Single());
            // An element equal to one already in the category (same id, name and type) is rejected
            // with ArgumentException rather than added twice.
            Assert.Throws<ArgumentException>(() => category.AddElement(new StructuredContextFactory().CreateElement("1", "first", "A")));
            // The parameterless CreateElement is expected to throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new StructuredContextFactory().CreateElement());

            // The removal is started at the container and reaches the leaves, dropping only the
            // type A element "first".
            container.RemoveElements(e => e.Type == "A");
            Assert.Equal(new[] { "second" }, category.Elements.Select(e => e.Name));
        }

        [Fact]
        public void ObjectChanged_BubblesFromAnElementToTheContainer()
        {
            var container = Build(out var category);
            var changes = new List<ObjectChangedEventArgs>();
            // The handler is attached only at the top, so receiving the event shows that a change
            // deep in the tree bubbles all the way up.
            container.ObjectChanged += (s, e) => changes.Add(e);

            // One rename must give exactly one event, with the element itself as its source and
            // reported as a Replace.
            category.Elements.First().Name = "renamed";

            var change = changes.Single();
            Assert.Same(category.Elements.First(), change.Source);
            Assert.Equal(NotifyCollectionChangedAction.Replace, change.NotifyCollectionChangedEventArgs.Action);
        }

        [Fact]
        public void XmlRoundTrip_RestoresTheTree()
        {
            var container = Build(out var category);
            // Properties are set at two depths so the round trip checks more than ids and names.
            container.Contexts.Single().Properties.SetKeyValue("Owner", "me");
            category.Elements.First().Properties.SetKeyValue("Color", "red");

            // The text from Serialize(...).ToString() is fed back to Deserialize, which builds the
            // new nodes through the given factory.
            var read = StructuredContextXmlSerializer.Deserialize(
                StructuredContextXmlSerializer.Serialize(container).ToString(), new StructuredContextFactory());

            var context = read.Contexts.Single();
            Assert.Equal("me", context.Properties["Owner"]);
            // The read context must compare equal to the original one, so context equality has to
            // survive the round trip.
            Assert.True(context.Equals(container.Contexts.Single()));
            Assert.Equal("red", read.FindCategoriesWithElements(e => e.Id == "1").Single().Elements.First().Properties["Color"]);
        }

        [Fact]
        public void XmlRoundTrip_KeepsTheCategoryProperties()
        {
            var container = Build(out var category);
            // A category-level property is checked on its own, apart from the context and element
            // properties of the test above.
            category.Properties.SetKeyValue("Order", "2");

            var read = StructuredContextXmlSerializer.Deserialize(
                StructuredContextXmlSerializer.Serialize(container).ToString(), new StructuredContextFactory());

            Assert.Equal("2", read.FindCategoriesWithElements(e => e.Id == "1").Single().Properties["Order"]);
        }

        [Fact]
        public void PatchActions_AddAndRemoveAtTheirLocation()
        {
            var container = Build(out var category);
            var group = container.Contexts.Single().Groups.Single();
            // The patch is created from the container. Each action then runs against it with the
            // location node and the category to add or remove.
            var patch = new StructuredContextsPatchFactory().CreatePatch(container);
            var added = new Category("new");

            new AddCategoryAction().Execute(patch, group, added);
            Assert.Equal(2, group.Categories.Count());
            new RemoveCategoryAction().Execute(patch, group, added);
            Assert.Same(category, group.Categories.Single());
            // A category is not a valid location for adding a category, so the action throws.
            Assert.Throws<ArgumentException>(() => new AddCategoryAction().Execute(patch, category, added));
        }

        [Fact]
        public void ObservableDictionary_ReportsChangesAndHonoursVetoes()
        {
            var dictionary = new ObservableDictionary<string, int>();
            var actions = new List<NotifyCollectionChangedAction>();
            dictionary.CollectionChanged += (s, e) => actions.Add(e.Action);
            // Trace: Add "a" is reported as Add. "b" is vetoed for being negative and raises
            // nothing. Setting "a" to 2 is a Replace, and 7 is vetoed. Removing "a" is a Remove,
            // and adding "c" is an Add.
            dictionary.PreviewAdd += pair => pair.Value >= 0;
            dictionary.PreviewIndexerSetter += (key, oldValue, newValue) => newValue != 7;

            dictionary.Add("a", 1);
            dictionary.Add("b", -1);
            dictionary["a"] = 2;
            dictionary["a"] = 7;
            dictionary.Remove("a");
            dictionary.Add("c", 3);
            // Setting the value a key already has is no change.
            dictionary["c"] = 3;
            // With events off, Clear raises nothing, which is why the expected list ends at the
            // second Add.
            dictionary.CollectionChangedEventEnabled = false;
            dictionary.Clear();

            Assert.Empty(dictionary);
            // A key no one has set reads as the default, as the 24 V rules and popups read a device's settings.
            Assert.Equal(0, dictionary["a"]);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Add }, actions.ToArray());
        }

        [Fact]
        public void KeyValueContainer_CloneAndUpdateCopyThePairs()
        {
            var element = new Element { Id = "1", Name = "n" };

            // The clone must own its own pairs: renaming it leaves the original's Name as "n".
            var clone = (Element)element.Clone();
            clone.Name = "m";
            // Update copies only the pairs the other element has set. Type becomes "T", and Name
            // stays because the update object never set it.
            element.Update(new Element { Type = "T" });

            Assert.Equal("n", element.Name);
            Assert.Equal("T", element.Type);
            Assert.Equal("m", clone.Name);
            Assert.Null(clone.Type);
        }

        [Fact]
        public void IdentifiableKeyValueContainer_KeepsItsIdThroughBinarySerialization()
        {
            var container = new IdentifiableKeyValueContainer<string>(new KeyGenerator(), new StringToObjectConverter());

            // The test expects the Id that the KeyGenerator assigned to come back unchanged from
            // DeepClone.
            var read = (IdentifiableKeyValueContainer<string>)container.DeepClone();

            Assert.Equal(container.Id, read.Id);
        }
    }
}
