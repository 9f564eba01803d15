/*
 * Checks the change-set helpers and the graph factory on a fresh graph per test, so tests share no
 * state. NewGraph sets a change set named "cs" and hangs the given roots under it. Each test then
 * drives one helper (texts, prices, price groups, input elements or assembly center) and asserts
 * what the graph holds and which exception each broken rule raises. The asserts also fix the call
 * order: a change set comes before roots, and a texts root comes before texts are saved.
 */
namespace Business.ProductDefinition.Extension.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Business.ProductDefinition.Extension.Exceptions;
    using Business.ProductDefinition.Extension.Factories;
    using Business.ProductDefinition.Extension.Helper;
    using Business.ProductDefinition.Extension.Structure;

    using Cyravex.Business.ProductDefinition.Model.Prices;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.Graph;

    using Xunit;

    public class ChangeSetTests
    {
        /// <summary>
        /// The change set is set before the roots are added because adding roots to a graph without
        /// one throws BusinessHelperException, as ChangeSetRulesReject expects.
        /// </summary>
        private static IChangeSetGraph NewGraph(params ChangeSetRoot[] roots)
        {
            var graph = BusinessFactory.CreateGraph();
            ChangeSetHelper.SetChangeSet(graph, BusinessFactory.CreateChangeSet("cs"));
            ChangeSetHelper.AddChangeSetRoots(graph, roots);
            return graph;
        }

        [Fact]
        public void GroupsHangUnderTheOneChangeSet()
        {
            var prices = BusinessFactory.CreatePrices();
            var graph = NewGraph(prices, null);

            Assert.Equal("cs", ChangeSetHelper.GetChangeSet(graph).Name);
            // The null root passed to NewGraph is expected to be skipped, which leaves prices as
            // the only root.
            Assert.Same(prices, ChangeSetHelper.GetChangeSetRoots<ChangeSetRoot>(graph).Single());
            Assert.Empty(ChangeSetHelper.GetChangeSetRoots<Texts>(graph));
        }

        [Fact]
        public void ChangeSetRulesReject()
        {
            var empty = BusinessFactory.CreateGraph();
            Assert.Empty(ChangeSetHelper.GetChangeSetRoots<Prices>(empty));
            Assert.Throws<BusinessHelperException>(() => ChangeSetHelper.AddChangeSetRoots(empty, BusinessFactory.CreatePrices()));
            // A null change set is refused with ChangeSetGraphException, a different type from the
            // other broken rules.
            Assert.Throws<ChangeSetGraphException>(() => ChangeSetHelper.SetChangeSet(empty, null));
            // NewGraph has already set a change set, so setting a second one throws: a graph holds
            // exactly one.
            Assert.Throws<BusinessHelperException>(() => ChangeSetHelper.SetChangeSet(NewGraph(), BusinessFactory.CreateChangeSet("2")));
            Assert.Throws<ArgumentNullException>(() => BusinessFactory.CreateChangeSet(string.Empty));

            // a group that is not in the graph cannot take entries
            Assert.Throws<Exception>(() => PricesHelper.Add(NewGraph(), BusinessFactory.CreatePrices(), BusinessFactory.CreateSinglePrice(1, "x")));
        }

        [Fact]
        public void SaveChangedTextsAddsUpdatesAndDeletesByTextProperty()
        {
            var graph = NewGraph();
            TextsHelper.AddTextsRoot(graph, "de");
            // The arguments are text property, translation, target type and language; this first
            // save adds texts A and B.
            TextsHelper.SaveChangedTexts(graph, BusinessFactory.CreateTranslatedTextElement("A", "alt", "Name", "de"), BusinessFactory.CreateTranslatedTextElement("B", "b", "Name", "de"));
            // Texts are matched by text property: A gets its new translation and target type,
            // while B, saved with an empty translation, is deleted, leaving only A.
            TextsHelper.SaveChangedTexts(graph, BusinessFactory.CreateTranslatedTextElement("A", "neu", "Note", "de"), BusinessFactory.CreateTranslatedTextElement("B", string.Empty, "Name", "de"));

            var text = TextsHelper.GetTranslatedTextElements(graph, t => true).Single();
            Assert.Equal(("A", "neu", "Note"), (text.TextProperty, text.Translation, text.TextTargetType));
        }

        [Fact]
        public void TextsLanguageRelabelsTextsAndOnlyOneTextsRootIsAllowed()
        {
            var graph = NewGraph();
            // No texts root was added, so SetTextsLanguage is expected to create one; saving texts
            // on a fresh graph throws, as asserted below.
            TextsHelper.SetTextsLanguage(graph, "de");
            TextsHelper.SaveChangedTexts(graph, BusinessFactory.CreateTranslatedTextElement("A", "x", "Name", "de"));
            // Changing the language later relabels the root and every text already saved.
            TextsHelper.SetTextsLanguage(graph, "en");

            Assert.Equal("en", TextsHelper.GetTextsRootElement(graph).Language);
            Assert.Equal("en", TextsHelper.GetTranslatedTextElements(graph, t => true).Single().LanguageCode);
            Assert.Throws<ChangeSetGraphException>(() => TextsHelper.AddTextsRoot(graph, "fr"));
            Assert.Throws<ChangeSetGraphException>(() => TextsHelper.SaveChangedTexts(NewGraph()));
            // AddChangeSetRoots does not apply the one-texts-root check, so a second texts root
            // gets in this way, after which GetTextsRootElement throws.
            ChangeSetHelper.AddChangeSetRoots(graph, BusinessFactory.CreateTexts("fr"));
            Assert.Throws<ChangeSetGraphException>(() => TextsHelper.GetTextsRootElement(graph));
        }

        [Fact]
        public void SinglePricesAreFoundByTargetAndRemoved()
        {
            var prices = BusinessFactory.CreatePrices();
            var graph = NewGraph(prices);
            var element = new OptionListValue("speed");
            // The price targets the option value through its id, which is how
            // GetChangedSinglePrice finds it.
            var price = BusinessFactory.CreateSinglePrice(1999, element.Id);
            PricesHelper.Add(graph, prices, price, BusinessFactory.CreateSinglePrice(5, "other"));

            Assert.Same(price, PricesHelper.GetChangedSinglePrice(graph, element));
            Assert.Equal(2, PricesHelper.GetAllPrices(graph).Count());
            Assert.Equal(2, prices.AllPrices.Count());
            PricesHelper.Remove(graph, price);
            // Once the price is removed, the lookup gives null rather than throwing, but a second
            // Remove of the same price throws BusinessHelperException.
            Assert.Null(PricesHelper.GetChangedSinglePrice(graph, element));
            Assert.Throws<BusinessHelperException>(() => PricesHelper.Remove(graph, price));
        }

        [Fact]
        public void RegionalPriceGroupsLinkToHeadquarterGroupsByName()
        {
            var groups = BusinessFactory.CreatePriceGroups();
            var graph = NewGraph(groups);
            var regional = BusinessFactory.CreateRegionalPriceGroup();
            regional.Name = "R1";
            // The headquarter group is built directly and hung under the regional group, not under
            // groups.
            var headquarter = new PriceGroup("HQ", null, true, "#fff");
            PriceGroupsHelper.Add(graph, groups, regional);
            PriceGroupsHelper.Add(graph, regional, headquarter);

            // The lookup goes by name: a different group object called HQ still finds the regional
            // group that holds HQ.
            Assert.Same(regional, PriceGroupsHelper.GetRegionalPriceGroup(graph, BusinessFactory.CreatePriceGroup("HQ", "#000", null)));
            Assert.Same(headquarter, PriceGroupsHelper.GetHeadquaterPriceGroups(graph, regional).Single());
            // R1 counts as a doublet but HQ does not, so only regional group names are expected to
            // be checked.
            Assert.True(PriceGroupsHelper.CheckNameDefinedDoublet(graph, "R1"));
            Assert.False(PriceGroupsHelper.CheckNameDefinedDoublet(graph, "HQ"));

            // Removing the headquarter group unlinks it from its regional group, so the name
            // lookup gives null and a second Remove throws.
            PriceGroupsHelper.Remove(graph, headquarter);
            Assert.Null(PriceGroupsHelper.GetRegionalPriceGroup(graph, headquarter));
            Assert.Throws<BusinessHelperException>(() => PriceGroupsHelper.Remove(graph, headquarter));
            // The regional group is removed from groups by its id; asking for its headquarter
            // groups afterwards throws.
            PriceGroupsHelper.Remove(graph, groups, regional.Id);
            Assert.Empty(PriceGroupsHelper.GetRegionalPriceGroups(graph));
            Assert.Throws<Exception>(() => PriceGroupsHelper.GetHeadquaterPriceGroups(graph, regional));
        }

        [Fact]
        public void InputElementPropertiesAreFiltered()
        {
            var inputs = BusinessFactory.CreateInputElements();
            var graph = NewGraph(inputs);
            InputElementsHelper.Add(graph, inputs, BusinessFactory.CreateInputElementProperties("A"), BusinessFactory.CreateInputElementProperties("B"));

            Assert.Equal("B", InputElementsHelper.GetInputElementProperties(graph, p => p.TargetBusinessObjectName == "B").Single().TargetBusinessObjectName);
            // Both properties stay on the group; the filter above only selects.
            Assert.Equal(2, inputs.AllInputElementProperties.Count());
        }

        [Fact]
        public void AssemblyCenterIsReplacedAndItsFlagMarksLocalProduction()
        {
            var graph = NewGraph();
            var china = new AssemblyCenter { ResponsibleAssemblyCenter = AssemblyCenter.China };
            AssemblyCenterHelper.SetAssemblyCenter(graph, new AssemblyCenter { ResponsibleAssemblyCenter = AssemblyCenter.Usa });
            // The second SetAssemblyCenter replaces the first, so china is the graph's only
            // assembly center root.
            AssemblyCenterHelper.SetAssemblyCenter(graph, china);
            Assert.Same(china, ChangeSetHelper.GetChangeSetRoots<AssemblyCenter>(graph).Single());
            Assert.Same(china, AssemblyCenterHelper.GetAssemblyCenter(graph));

            var value = new OptionListValue("v");
            value.SetProperty("FactoryFlagSewc", "True");
            // The same flagged value counts as local production for China only: Usa and Germany
            // give false, and an unknown center name throws NotImplementedException.
            Assert.True(AssemblyCenterHelper.IsLocalProductionOptionListValue(china, null, value));
            Assert.False(AssemblyCenterHelper.IsLocalProductionOptionListValue(new AssemblyCenter { ResponsibleAssemblyCenter = AssemblyCenter.Usa }, null, value));
            Assert.False(AssemblyCenterHelper.IsLocalProductionOptionListValue(new AssemblyCenter { ResponsibleAssemblyCenter = AssemblyCenter.Germany }, null, value));
            Assert.Throws<NotImplementedException>(() => AssemblyCenterHelper.IsLocalProductionOptionListValue(new AssemblyCenter { ResponsibleAssemblyCenter = "Mars" }, null, value));
        }

        [Fact]
        public void FactoryRebuildsStoredElementsByTypeAndClonesGraphs()
        {
            var factory = new ChangeSetGraphFactory();
            // CreateNode picks the class from the Type entry and fills it from the other entries;
            // PriceCents is stored as a long.
            var price = (SinglePrice)factory.CreateNode(new Dictionary<string, object> { { "Type", "SinglePrice" }, { "PriceCents", 250L }, { "TargetBusinessObjectId", "x" } });
            Assert.Equal((250L, "x"), (price.PriceCents, price.TargetBusinessObjectId));
            // A missing Type throws FactoryException, while a type the factory does not rebuild,
            // OptionListValue here, throws ChangeSetGraphException.
            Assert.Throws<FactoryException>(() => factory.CreateNode(new Dictionary<string, object> { { "PriceCents", 1L } }));
            Assert.Throws<ChangeSetGraphException>(() => factory.CreateNode(new Dictionary<string, object> { { "Type", "OptionListValue" } }));

            var prices = BusinessFactory.CreatePrices();
            var graph = NewGraph(prices);
            PricesHelper.Add(graph, prices, price);
            // The clone holds copies: its price is another object with the same 250 cents.
            var clone = (IChangeSetGraph)graph.Clone();
            Assert.NotSame(price, PricesHelper.GetAllPrices(clone).Single());
            Assert.Equal(250L, PricesHelper.GetAllPrices(clone).Single().PriceCents);
        }
    }
}
