/*
 * Tests for the product definition graph. Each test starts from the small family graph that Build
 * creates. Most tests run the ConditionedActionProcessor after setting option values through
 * ProcessorValueHelper, and check option values, user values and list selections. The others check
 * number options under a comma culture, null values, typed association lookups, action-group and
 * template parents, cloning, price-group deep cloning, XML round trips, file loading and graph
 * comparison. SetDefaultValues must run on a graph, whether built or deserialized, before its
 * values are read or processed, as Build and the XML tests do.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Business.ProductDefinition.GraphComparison;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Runtime.Serialization;
using Xunit;

namespace Cyravex.Business.ProductDefinition.Tests
{
    public class ProductDefinitionTests
    {
        // Family graph: definition -> group -> A (bool, default false), B (text, default "x"),
        // list L (values v1 default, v2); action: if A.Value == "True" then B.Value = "yes".
        private static ProductDefinitionGraph Build(out OptionBool a, out OptionText b, out OptionList list)
        {
            var graph = new ProductDefinitionGraph(ProductLevels.ProductFamily);
            var definition = new Model.ProductDefinition();
            graph.AddProductDefinition(definition);
            var group = ProductDefinitionFactory.CreateGroup("G", true, true);
            group.DefaultVisible = group.DefaultActive = true;
            graph.AddSubGroups(definition, group);
            a = ProductDefinitionFactory.CreateOptionBool("A");
            b = ProductDefinitionFactory.CreateOptionText("B", "x");
            list = ProductDefinitionFactory.CreateOptionList("L");
            foreach (var option in new Option[] { a, b, list })
                option.DefaultVisible = option.DefaultActive = true;
            graph.AddOptions(group, a, b, list);
            graph.AddOptionValues(list, new[] { new OptionListValue("v1", "1", true, true), new OptionListValue("v2", "2", true, true) });
            // Marks the first outgoing default association of L as the default. The lookup test
            // expects this to be v1's edge, and the defaults test expects L to read "1".
            graph.GetOutgoingEdges(list, Cyravex.Graph.AggregationType.All).OfType<Model.BaseObjects.DefaultAssociation>().First().IsDefault = true;

            var action = ProductDefinitionFactory.CreateConditionedAction("SetB");
            action.MappingMode = MappingMode.Family;
            graph.AddConditionedAction(action);
            var and = ProductDefinitionFactory.CreateLogicalOperator(LogicalOperators.And);
            graph.AddLogicalOperator(action, and);
            var condition = ProductDefinitionFactory.CreateConditionExpression(CompareOperators.Equal);
            graph.AddExpressions(and, condition);
            graph.AddOperandsToExpression(ProductDefinitionFactory.CreateOperand(OperandPositions.Left, a, "Value", condition, 0),
                new[] { ProductDefinitionFactory.CreateOperand(OperandPositions.Right, "True", condition, 0) });
            var assign = ProductDefinitionFactory.CreateActionExpression(ActionOperators.Assign);
            graph.AddActionExpressions(action, assign);
            graph.AddOperandsToExpression(ProductDefinitionFactory.CreateOperand(OperandPositions.Left, b, "Value", assign, 0),
                new[] { ProductDefinitionFactory.CreateOperand(OperandPositions.Right, "yes", assign, 0) });
            // Copies each option's default into its value, so the first Process call already sees
            // B as "x" and L as "1".
            ProcessorValueHelper.SetDefaultValues(graph);
            return graph;
        }

        [Fact]
        public void Processor_RunsActionOnUserValueAndFallsBackToDefaults()
        {
            var graph = Build(out var a, out var b, out var list);
            var processor = new ConditionedActionProcessor(graph, null, null);

            // Before any user value is set, processing keeps the defaults: A is not "True", so B
            // stays "x" and L keeps v1.
            processor.Process(a);
            Assert.Equal("x", b.Value.ToString());
            Assert.Equal("1", list.Value.ToString());

            ProcessorValueHelper.SetOptionValue(graph, a, true, null, 0, true);
            processor.Process(a);
            Assert.Equal("yes", b.Value.ToString());

            // Setting A back to false makes the condition false again, and B returns to its
            // default "x" rather than keeping "yes".
            ProcessorValueHelper.SetOptionValue(graph, a, false, null, 0, true);
            processor.Process(a);
            Assert.Equal("x", b.Value.ToString());
        }

        [Fact]
        public void Processor_ListSelectionFollowsUserChoiceAndEmptyUserSelection()
        {
            var graph = Build(out var a, out var b, out var list);
            var processor = new ConditionedActionProcessor(graph, null, null);
            var v2 = graph.GetOptionValues(list).Single(v => v.Name == "v2");

            ProcessorValueHelper.SetOptionValue(graph, list, true, v2, 0, true);
            processor.Process(list);
            Assert.Equal("2", list.Value.ToString());
            Assert.True(v2.UserSelected);

            // Deselecting the only user choice leaves the list empty instead of the default.
            ProcessorValueHelper.SetOptionValue(graph, list, false, v2, 0, true);
            processor.Process(list);
            Assert.Equal("", list.Value.ToString());
            Assert.True(list.EmptyUserSelection);

            // Resetting the user value to the default restores v1, so the value reads "1" again
            // and is no longer empty.
            ProcessorValueHelper.SetUserValueToDefaultValue(graph, list);
            processor.Process(list);
            Assert.Equal("1", list.Value.ToString());
        }

        [Fact]
        public void Processor_HiddenOperandCountsWithItsDefaultAndIsReset()
        {
            var graph = Build(out var a, out var b, out var list);
            // A is hidden before the processor is built, so it applies to the whole run.
            a.DefaultVisible = false;
            var processor = new ConditionedActionProcessor(graph, null, null);

            ProcessorValueHelper.SetOptionValue(graph, a, true, null, 0, true);
            processor.Process(a);

            // The user's True is kept in UserValue, but A's Value falls back to its default
            // "False". The condition therefore fails and B stays "x".
            Assert.Equal("x", b.Value.ToString());
            Assert.Equal("False", a.Value.ToString());
            Assert.Equal("True", a.UserValue.ToString());
        }

        [Fact]
        public void Processor_NandAndNorNegateTheCombinedConditionsOnce()
        {
            // Nand of two true conditions is false, Nor of two false conditions is true.
            Assert.Equal("x", RunActionWithTwoConditions(LogicalOperators.Nand, true));
            // In the helper, both conditions compare A with "True", so they always agree. With
            // Nand and A true, both are true, the combination is true and its negation false, so B
            // stays "x". With Nor and A false, both are false, the combination is false and its
            // negation true, so B becomes "yes". Negating twice would give the opposite result in
            // both cases.
            Assert.Equal("yes", RunActionWithTwoConditions(LogicalOperators.Nor, false));
        }

        // The action of Build under the given operator with a second condition A.Value == "True".
        private static string RunActionWithTwoConditions(LogicalOperators logicalOperators, bool aValue)
        {
            var graph = Build(out var a, out var b, out _);
            // Build creates only one logical operator, so Single finds the And node and its
            // operator is switched in place.
            var logicalOperator = graph.GetInputElements<LogicalOperator>().Single();
            logicalOperator.Operator = logicalOperators;
            var condition = ProductDefinitionFactory.CreateConditionExpression(CompareOperators.Equal);
            graph.AddExpressions(logicalOperator, condition);
            graph.AddOperandsToExpression(ProductDefinitionFactory.CreateOperand(OperandPositions.Left, a, "Value", condition, 0),
                new[] { ProductDefinitionFactory.CreateOperand(OperandPositions.Right, "True", condition, 0) });
            var processor = new ConditionedActionProcessor(graph, null, null);

            ProcessorValueHelper.SetOptionValue(graph, a, aValue, null, 0, true);
            processor.Process(a);
            return b.Value.ToString();
        }

        [Fact]
        public void OptionNumber_FractionalDefaultKeepsItsValueUnderCommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator. The test expects the value text to keep
            // a point, as in "2.5".
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var number = ProductDefinitionFactory.CreateOptionNumber("N", 2.5);
                Assert.Equal("2.5", number.Value.ToString());

                // Within the limits the value stays as it is.
                number.MaxValue = 10;
                Assert.Equal("2.5", number.Value.ToString());
            }
            finally
            {
                // The previous culture is restored in finally, so a failing assert does not leave
                // later tests running under de-DE.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ValueNull_CoversNullEmptyListAndUnsetBool()
        {
            // The cases counted as null are null, an empty string, an empty option-value list and
            // OptionBool.NullString. The string "0" and the number 0.0 are not counted as null.
            Assert.True(ProcessorValueHelper.IsValueNull(null));
            Assert.True(new Value("").IsValueNull());
            Assert.True(new Value(new System.Collections.Generic.List<OptionValue>()).IsValueNull());
            Assert.True(new Value(OptionBool.NullString).IsValueNull());
            Assert.False(new Value("0").IsValueNull());
            Assert.False(ProcessorValueHelper.IsValueNull(0.0));
        }

        [Fact]
        public void Associations_PredicateOverloadsFilterTheTypedEdges()
        {
            var graph = Build(out _, out _, out var list);
            var values = graph.GetOptionListValuesFromOption(list).ToList();

            // values[0] is v1. Only its incoming default association has IsDefault set, so the
            // predicate keeps one edge for v1 and none for v2.
            Assert.Single(graph.GetIncomingAssociations<Model.BaseObjects.DefaultAssociation>(values[0], edge => edge.IsDefault));
            Assert.Empty(graph.GetIncomingAssociations<Model.BaseObjects.DefaultAssociation>(values[1], edge => edge.IsDefault));
            Assert.Equal(values[0], graph.GetOutgoingAssociations<Model.BaseObjects.DefaultAssociation>(list, edge => edge.IsDefault).Single().Target);
        }

        [Fact]
        public void ConditionedActionGroup_ParentIsTheGroupAboveNotAChild()
        {
            var graph = Build(out _, out _, out _);
            var outer = ProductDefinitionFactory.CreateConditionedActionGroup("Outer");
            var inner = ProductDefinitionFactory.CreateConditionedActionGroup("Inner");
            graph.AddConditionedActionGroup(outer);
            graph.AddConditionedActionGroup(outer, inner);

            // A top-level group has no group above it, so the lookup returns null. Inner, added
            // under outer, returns outer.
            Assert.Null(graph.GetConditionedActionGroup(outer));
            Assert.Same(outer, graph.GetConditionedActionGroup(inner));
        }

        [Fact]
        public void GroupsFromTemplate_AreTheInstancesNotTheTemplateItself()
        {
            var graph = Build(out _, out _, out _);
            var template = ProductDefinitionFactory.CreateGroup("T", true, true);
            var instance = ProductDefinitionFactory.CreateGroup("T1", true, true);
            // The template hangs under the definition and the instance under the template. The
            // lookup is expected to return only the instance.
            graph.AddTemplateSubGroups(graph.GetProductDefinition(), template);
            graph.AddTemplateSubGroups(template, instance);

            Assert.Same(instance, graph.GetGroupsFromTemplate(template).Single());
        }

        [Fact]
        public void Clone_KeepsAListValueOfAnOptionInSourceAndCopy()
        {
            var graph = Build(out _, out var b, out var list);
            // B is a text option, yet it receives a list value made of L's two option values.
            ProcessorValueHelper.SetOptionValue(graph, b, new Value(graph.GetOptionValues(list).ToList()), null);

            var copy = (ProductDefinitionGraph)graph.Clone();

            // The source still holds both entries after cloning.
            Assert.Equal(2, b.Value.ListValue.Count);
            // The copy's B list is compared with the copy's own values of L, not with the source
            // graph's values.
            Assert.Equal(copy.GetOptionValues(copy.GetInputElements<OptionList>().Single()), copy.GetInputElements<OptionText>().Single().Value.ListValue);
        }

        [Fact]
        public void PriceGroup_DeserializationKeepsTheStoredFactor()
        {
            var priceGroup = new PriceGroup("P", false) { Factor = 0.8 };

            // DeepClone goes through serialization, so this checks that the 0.8 set after
            // construction survives deserialization.
            Assert.Equal(0.8, SerializationHelper.DeepClone<PriceGroup>(priceGroup).Factor);
        }

        [Fact]
        public void Xml_RoundTripKeepsStructureValuesAndActions()
        {
            var graph = Build(out _, out _, out _);
            var stream = new MemoryStream();
            new DeliveryXmlSerializer().Serialize(stream, new[] { graph });
            // Rewinds the stream so deserialization reads from the start instead of the end just
            // written.
            stream.Position = 0;

            // One graph was written, so Single expects exactly one graph back.
            var copy = new DeliveryXmlSerializer().Deserialize(stream, ProductLevels.ProductFamily).Single();

            Assert.Equal(graph.Nodes.Count(), copy.Nodes.Count());
            Assert.Equal(graph.Edges.Count(), copy.Edges.Count());
            var a = copy.GetInputElements<OptionBool>().Single();
            var b = copy.GetInputElements<OptionText>().Single();
            Assert.Equal("x", b.DefaultValue);
            // The Id is compared with the source graph's B, so identities survive the round trip.
            Assert.Equal(b.Id, graph.GetInputElements<OptionText>().Single().Id);

            // The deserialized graph needs its defaults set, as Build does, before the action can
            // be processed.
            ProcessorValueHelper.SetDefaultValues(copy);
            ProcessorValueHelper.SetOptionValue(copy, a, true, null, 0, true);
            new ConditionedActionProcessor(copy, null, null).Process(a);
            Assert.Equal("yes", b.Value.ToString());
            Assert.Equal("1", copy.GetInputElements<OptionList>().Single().Value.ToString());
        }

        [Fact]
        public void Xml_RejectsDocumentWithoutGraphRoot()
        {
            // A root named "nodes" is rejected. An empty "graph" root is rejected as well.
            Assert.Throws<XGraphXmlSerializerException>(() =>
                XGraphXmlSerializer.Deserialize(new XElement("nodes"), new ProductDefinitionGraphFactory(ProductLevels.ProductFamily)));
            Assert.Throws<XGraphXmlSerializerException>(() =>
                XGraphXmlSerializer.Deserialize(new XElement("graph"), new ProductDefinitionGraphFactory(ProductLevels.ProductFamily)));
        }

        [Fact]
        public void LoadGraphFromFile_FillsTheGivenGraphInstance()
        {
            var file = Path.GetTempFileName();
            XGraphXmlSerializer.Serialize(Build(out _, out _, out _)).Save(file);
            var target = new ProductDefinitionGraph(ProductLevels.ProductFamily);
            target.AddProductDefinition(new Model.ProductDefinition());

            // Loads into the given target, which already has its own definition. The assertions
            // expect one definition afterwards, not two.
            ProductDefinitionGraphHelper.LoadGraphFromFile(target, file, true, ProductLevels.ProductFamily, MappingMode.Family);
            File.Delete(file);

            Assert.Equal("x", target.GetInputElements<OptionText>().Single().DefaultValue);
            Assert.Single(target.GetInputElements<Model.ProductDefinition>());
            Assert.Single(target.GetConditionedActions());
        }

        [Fact]
        public void Comparison_ReportsAddedRemovedAndModifiedElements()
        {
            var reference = Build(out _, out _, out _);
            var stream = new MemoryStream();
            new DeliveryXmlSerializer().Serialize(stream, new[] { reference });
            stream.Position = 0;
            // The current graph is an XML round trip of the reference, so at first the comparison
            // finds no difference.
            var current = new DeliveryXmlSerializer().Deserialize(stream, ProductLevels.ProductFamily).Single();
            ProcessorValueHelper.SetDefaultValues(current);

            Assert.Empty(GraphComparisonHelper.CompareGraphs(current, reference));

            // The group is fetched before A is removed, so that N can be added under the same
            // group.
            var group = current.GetGroup(current.GetInputElements<OptionText>().Single());
            current.GetInputElements<OptionText>().Single().Text = "changed";
            current.RemoveNode(current.GetInputElements<OptionBool>().Single());
            var added = ProductDefinitionFactory.CreateOptionNumber("N");
            current.AddOptions(group, added);

            // Three changes were made (B's text edited, A removed, N added), and exactly three
            // results are expected.
            var results = GraphComparisonHelper.CompareGraphs(current, reference);

            Assert.Contains(results, r => r.ResultType == GraphComparisonResultTypes.EntityAdded && r.Element == added && r.ParentElements.Contains(group));
            Assert.Contains(results, r => r.ResultType == GraphComparisonResultTypes.EntityRemoved && r.Element.Name == "A");
            // The text change is expected with the EntityAdded type and PropertyName "Text".
            Assert.Contains(results, r => r.ResultType == GraphComparisonResultTypes.EntityAdded && r.PropertyName == "Text" && r.Element.Name == "B");
            Assert.Equal(3, results.Count);
        }
    }
}
