/*
 * Tests three filter kinds over the shared Catalogue.Products catalogue: the article property
 * filters that ArticlePropertyFilterFactory returns per device type, the catalog filters from
 * CatalogFilterFactory, and ConditionEvaluator. Plug builds a device with one rack and numbered
 * slots in a fresh graph. A property filter's result is read as the setting names and items of its
 * PropertyGridKeyValueContainer, in grid order. The expected names, limits and groups rest on the
 * catalogue entries of the Dq and Ac order numbers.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;
using Cyravex.SelectionTool.Business.Filters.Catalog;
using Cyravex.PropertyGrid;
using Xunit;

namespace Cyravex.SelectionTool.Business.Filters.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// The rack order number follows the device type: S7_300 gets one rack article and every
        /// other type another. Modules come back in argument order, so modules[0] sits in slot 1;
        /// Single throws unless the graph has exactly one project.
        /// </summary>
        private static Module[] Plug(ISolutionGraph graph, string deviceType, params string[] mlfbs)
        {
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var rack = graph.CreateRack(graph.CreateDevice(project, "D1", deviceType), deviceType == "S7_300" ? "6ES7390-1AB60-0AA0" : "6ES7590-1AB60-0AA0");
            var slots = graph.CreateSlots(rack, mlfbs.Select((mlfb, i) => (i + 1).ToString())).ToList();
            return mlfbs.Select((mlfb, i) => graph.CreateModule(slots[i], mlfb)).ToArray();
        }

        private static ISolutionGraph NewGraph() => SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");

        /// <summary>
        /// An S7-300 24 V DC output module with 16 outputs at 0.5 A, and an S7-1500 230 V AC one. The
        /// article settings of S7-300 are the sum current, the infeed and one excluded for outputs;
        /// S7-1500 has the sum current, the infeed and one only for inputs.
        /// </summary>
        private const string Dq = "6ES7322-1BH01-0AA0", Ac = "6ES7522-5FF00-0AB0";

        /// <summary>
        /// Setting names in grid order; the tests compare whole arrays, so the order matters.
        /// </summary>
        private static string[] Names(PropertyGridKeyValueContainer result) => result.PropertyGridItems.Select(item => item.SettingName).ToArray();

        /// <summary>
        /// Reorders the arguments: the Condition constructor takes the type last, after two fixed
        /// leading values.
        /// </summary>
        private static Condition When(string type, string key, string value) => new Condition("G", "C", key, value, type);

        [Fact]
        public void S7300ShowsSumCurrentWithDefaultsAndEnablesInfeedOnlyAfterAnEarlierDcModule()
        {
            var graph = NewGraph();
            var modules = Plug(graph, "S7_300", Dq, Dq);
            var filter = ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_300");

            var first = filter.GetFilteredPropertyItems(modules[0], graph, Catalogue.Products);
            // The container is the module itself, not a copy.
            Assert.Same(modules[0], first.KeyValueContainer);
            Assert.Equal(new[] { "SumCurrent", "InfeedBySeparateDc24VoltPowerSupply" }, Names(first));
            var sumCurrent = (PropertyGridNumericUpDownItem)first.PropertyGridItems.First();
            // Numeric items hold strings: the first module's sum current goes up to 8 and starts
            // at its default of 4.
            Assert.Equal("8", sumCurrent.Max);
            Assert.Equal("4", sumCurrent.DefaultValue);
            Assert.Equal("4", sumCurrent.CurrentValue);
            // The infeed item is disabled on the first module, as no DC module is plugged before
            // it.
            Assert.False(first.PropertyGridItems.Last().Enabled);

            // The change goes to the item object of the first result; filtering the second module
            // does not reset it, and the second module's infeed is enabled because modules[0]
            // comes before it.
            sumCurrent.CurrentValue = "6";
            var second = filter.GetFilteredPropertyItems(modules[1], graph, Catalogue.Products);
            Assert.Equal("6", sumCurrent.CurrentValue);
            Assert.True(second.PropertyGridItems.Last().Enabled);
        }

        [Fact]
        public void FamiliesChooseTheirOwnActions()
        {
            var graph = NewGraph();
            var ac = Plug(graph, "S7_1500", Ac)[0];
            var products = Catalogue.Products;

            // S7-1500 shows both only for 24 V DC outputs; a family without actions shows all.
            Assert.Empty(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_1500").GetFilteredPropertyItems(ac, graph, products).PropertyGridItems);
            // For the AC module, S7_1500 returns no items and no container at all.
            Assert.Null(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_1500").GetFilteredPropertyItems(ac, graph, products).KeyValueContainer);
            var all = ArticlePropertyFilterFactory.GetArticlePropertyFilter("OTHER").GetFilteredPropertyItems(ac, graph, products);
            Assert.Equal(new[] { "SumCurrent", "InfeedBySeparateDc24VoltPowerSupply" }, Names(all));
            // The type without its own actions sets no maximum on the sum current.
            Assert.Null(((PropertyGridNumericUpDownItem)all.PropertyGridItems.First()).Max);
            // S7-1200 has the sum current action only; ET 200M hides the infeed for AC modules.
            Assert.Equal(new[] { "SumCurrent", "InfeedBySeparateDc24VoltPowerSupply" }, Names(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_1200").GetFilteredPropertyItems(ac, graph, products)));
            // The same AC module under ET200_M keeps only the sum current.
            Assert.Equal(new[] { "SumCurrent" }, Names(ArticlePropertyFilterFactory.GetArticlePropertyFilter("ET200_M").GetFilteredPropertyItems(ac, graph, products)));
            // A null module gives an empty item list rather than an exception.
            Assert.Empty(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_300").GetFilteredPropertyItems(null, graph, products).PropertyGridItems);
        }

        [Theory]
        [InlineData("ET200_AL")]
        [InlineData("ET200_ISP")]
        [InlineData("ET200_MP")]
        [InlineData("ET200_PRO")]
        [InlineData("S7_1500")]
        public void CatalogOffersAccessoriesAfterOtherItemsWhileTheLeftSlotIsEmpty(string deviceType)
        {
            var graph = NewGraph();
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var device = graph.CreateDevice(project, "D1", deviceType);
            // Slots 0 to 4 on one rack; only slot 0 holds the DC module, so slots[4] is slot 4 and
            // its left neighbour, slot 3, is empty. The catalog lists the article first and the
            // accessories folder after it.
            var slots = graph.CreateSlots(graph.CreateRack(device, "6ES7590-1AB60-0AA0"), new[] { "0", "1", "2", "3", "4" }).ToList();
            graph.CreateModule(slots[0], Dq);
            var accessories = new CatalogItem("Accessories_Folder", "Accessories", null, CatalogItem.CatalogItemTypes.Folder);
            var catalog = new[] { new CatalogItem(Dq, Dq, "M", CatalogItem.CatalogItemTypes.Article), accessories };

            // Slot 3 is empty, so slot 4 offers only the accessories that follow the article.
            Assert.Equal(new[] { accessories }, CatalogFilterFactory.GetCatalogFilter(deviceType).GetFilterItems(slots[4], device, graph, null, catalog, Catalogue.Products));
        }

        [Fact]
        public void ConditionEvaluatorNeedsAllExclusionsToPassAndOneInclusionToMatch()
        {
            var module = Plug(NewGraph(), "S7_300", Dq)[0];
            module.Properties.Add("Colour", "Red");

            // Colour Red on the module passes the Blue exclusion; ArticleGroup is never added to
            // the module's properties, yet the Dq article matches DigitalOutput, and that one
            // inclusion match is enough.
            Assert.True(ConditionEvaluator.Evaluate(module, new[] { When("Exclusion", "Colour", "Blue"), When("Inclusion", "ArticleGroup", "DigitalOutput") }, Catalogue.Products));
        }

        [Fact]
        public void ConditionEvaluatorRules()
        {
            var module = Plug(NewGraph(), "S7_300", Dq)[0];
            module.Properties.Add("Colour", "Red");
            bool Evaluate(params Condition[] conditions) => ConditionEvaluator.Evaluate(module, conditions, Catalogue.Products);

            // With no conditions at all, the article passes.
            Assert.True(Evaluate());
            // Only exclusions, all passing: no inclusion matches, so the article is rejected.
            Assert.False(Evaluate(When("Exclusion", "Colour", "Blue")));
            // An exclusion hit wins over a matching inclusion, by group or by property.
            Assert.False(Evaluate(When("Exclusion", "ArticleGroup", "DigitalOutput"), When("Inclusion", "Colour", "Red")));
            // Here the exclusion hits the module's own Colour property.
            Assert.False(Evaluate(When("Exclusion", "Colour", "Red"), When("Inclusion", "ArticleGroup", "DigitalOutput")));
            // A missing property fails an exclusion too.
            Assert.False(Evaluate(When("Exclusion", "Size", "L"), When("Inclusion", "Colour", "Red")));
            // Values compare case-sensitively; any one inclusion is enough; unknown types are ignored.
            Assert.False(Evaluate(When("Inclusion", "Colour", "red")));
            // Blue misses and Red matches, while the Other condition neither passes nor rejects.
            Assert.True(Evaluate(When("Inclusion", "Colour", "Blue"), When("Inclusion", "Colour", "Red"), When("Other", "Colour", "Blue")));
        }
    }
}
