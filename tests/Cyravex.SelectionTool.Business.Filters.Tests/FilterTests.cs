using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;
using Cyravex.PropertyGrid;
using Cyravex.Units;
using Xunit;

namespace Cyravex.SelectionTool.Business.Filters.Tests
{
    public class FilterTests
    {
        private static Module[] Plug(ISolutionGraph graph, string deviceType, params string[] mlfbs)
        {
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var rack = graph.CreateRack(graph.CreateDevice(project, "D1", deviceType), "RACK");
            var slots = graph.CreateSlots(rack, mlfbs.Select((mlfb, i) => (i + 1).ToString())).ToList();
            return mlfbs.Select((mlfb, i) => graph.CreateModule(slots[i], mlfb)).ToArray();
        }

        private static ISolutionGraph NewGraph() => SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");

        /// <summary>A 24 V DC output module with 16 outputs at 0.5 A, and a 230 V AC one.</summary>
        private static Catalogue NewCatalogue() => new Catalogue().Article("DQ", "DigitalOutput").Article("AC", "DigitalOutput")
            .Property("DQ", "DigitalOutputVoltage", ValueWithUnit.Create(24, Unit.Number)).Property("DQ", "DigitalOutputVoltageType", ValueWithUnit.Create("DC", Unit.String))
            .Property("DQ", "DigitalOutputCount", ValueWithUnit.Create(16, Unit.Number)).Property("DQ", "DigitalOutputCurrent", ValueWithUnit.Create(0.5, Unit.Number))
            .Property("AC", "DigitalOutputVoltage", ValueWithUnit.Create(230, Unit.Number)).Property("AC", "DigitalOutputVoltageType", ValueWithUnit.Create("AC", Unit.String));

        private static Condition When(string type, string key, string value) => new Condition("G", "C", key, value, type);

        [Fact]
        public void S7300ShowsSumCurrentWithDefaultsAndEnablesInfeedOnlyAfterAnEarlierDcModule()
        {
            var catalogue = NewCatalogue();
            var sumCurrent = (PropertyGridNumericUpDownItem)catalogue.Setting("SumCurrent", true);
            var infeed = catalogue.Setting("InfeedBySeparateDc24VoltPowerSupply");
            catalogue.Setting("NotForOutputs", false, When("Exclusion", "ArticleGroup", "DigitalOutput"));
            var graph = NewGraph();
            var modules = Plug(graph, "S7_300", "DQ", "DQ");
            var filter = ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_300");

            var first = filter.GetFilteredPropertyItems(modules[0], graph, catalogue.Service);
            Assert.Same(modules[0], first.KeyValueContainer);
            Assert.Equal(new[] { sumCurrent, infeed }, first.PropertyGridItems);
            Assert.Equal("8", sumCurrent.Max);
            Assert.Equal("4", sumCurrent.DefaultValue);
            Assert.Equal("4", sumCurrent.CurrentValue);
            Assert.False(infeed.Enabled);

            sumCurrent.CurrentValue = "6";
            filter.GetFilteredPropertyItems(modules[1], graph, catalogue.Service);
            Assert.Equal("6", sumCurrent.CurrentValue);
            Assert.True(infeed.Enabled);
        }

        [Fact]
        public void FamiliesChooseTheirOwnActions()
        {
            var catalogue = NewCatalogue();
            var sumCurrent = (PropertyGridNumericUpDownItem)catalogue.Setting("SumCurrent", true);
            var infeed = catalogue.Setting("InfeedBySeparateDc24VoltPowerSupply");
            var graph = NewGraph();
            var ac = Plug(graph, "S7_1500", "AC")[0];

            // S7-1500 shows both only for 24 V DC outputs; a family without actions shows all.
            Assert.Empty(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_1500").GetFilteredPropertyItems(ac, graph, catalogue.Service).PropertyGridItems);
            Assert.Null(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_1500").GetFilteredPropertyItems(ac, graph, catalogue.Service).KeyValueContainer);
            Assert.Equal(new[] { sumCurrent, infeed }, ArticlePropertyFilterFactory.GetArticlePropertyFilter("OTHER").GetFilteredPropertyItems(ac, graph, catalogue.Service).PropertyGridItems);
            Assert.Null(sumCurrent.Max);
            // S7-1200 has the sum current action only; ET 200M hides the infeed for AC modules.
            Assert.Equal(new PropertyGridItem[] { sumCurrent, infeed }, ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_1200").GetFilteredPropertyItems(ac, graph, catalogue.Service).PropertyGridItems);
            Assert.Equal(new PropertyGridItem[] { sumCurrent }, ArticlePropertyFilterFactory.GetArticlePropertyFilter("ET200_M").GetFilteredPropertyItems(ac, graph, catalogue.Service).PropertyGridItems);
            Assert.Empty(ArticlePropertyFilterFactory.GetArticlePropertyFilter("S7_300").GetFilteredPropertyItems(null, graph, catalogue.Service).PropertyGridItems);
        }

        [Fact]
        public void ConditionEvaluatorNeedsAllExclusionsToPassAndOneInclusionToMatch()
        {
            var catalogue = NewCatalogue();
            var module = Plug(NewGraph(), "S7_300", "DQ")[0];
            module.Properties.Add("Colour", "Red");

            Assert.True(ConditionEvaluator.Evaluate(module, new[] { When("Exclusion", "Colour", "Blue"), When("Inclusion", "ArticleGroup", "DigitalOutput") }, catalogue.Service));
        }

        [Fact]
        public void ConditionEvaluatorRules()
        {
            var catalogue = NewCatalogue();
            var module = Plug(NewGraph(), "S7_300", "DQ")[0];
            module.Properties.Add("Colour", "Red");
            bool Evaluate(params Condition[] conditions) => ConditionEvaluator.Evaluate(module, conditions, catalogue.Service);

            Assert.True(Evaluate());
            // Only exclusions, all passing: no inclusion matches, so the article is rejected.
            Assert.False(Evaluate(When("Exclusion", "Colour", "Blue")));
            // An exclusion hit wins over a matching inclusion, by group or by property.
            Assert.False(Evaluate(When("Exclusion", "ArticleGroup", "DigitalOutput"), When("Inclusion", "Colour", "Red")));
            Assert.False(Evaluate(When("Exclusion", "Colour", "Red"), When("Inclusion", "ArticleGroup", "DigitalOutput")));
            // A missing property fails an exclusion too.
            Assert.False(Evaluate(When("Exclusion", "Size", "L"), When("Inclusion", "Colour", "Red")));
            // Values compare case-sensitively; any one inclusion is enough; unknown types are ignored.
            Assert.False(Evaluate(When("Inclusion", "Colour", "red")));
            Assert.True(Evaluate(When("Inclusion", "Colour", "Blue"), When("Inclusion", "Colour", "Red"), When("Other", "Colour", "Blue")));
        }
    }
}
