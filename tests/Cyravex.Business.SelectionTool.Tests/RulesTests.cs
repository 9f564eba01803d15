/*
 * Exercises separate selection-tool rules, either against a fresh solution graph or against
 * standalone model objects. The rules covered are next-free IP allocation in a network, connector
 * articles between two modules, decision-graph navigation from family down to option, spinner
 * value checks, order-number formatting and graph-path properties on an association. The graph
 * tests reuse the builders in SolutionGraphTests and NetworkTests. Each one therefore starts from
 * one solution with one project, then adds devices that each have a rack, three slots and a
 * module.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Xunit;

namespace Cyravex.Business.SelectionTool.Tests
{
    public class RulesTests
    {
        [Fact]
        public void NextFreeIpStaysInsideTheSubnet()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), network);
            Slot slot;
            // With .253 taken, the next free address is .254. Once .254 is taken as well, the test
            // expects null rather than any address past it.
            NetworkTests.AddInterface(graph, SolutionGraphTests.NewDeviceWithModule(graph, project, "D1", out slot), network, "192.168.0.253");
            Assert.Equal("192.168.0.254", NetworkHelper.FindNextFreeIpInNetwork(graph, network).ToString());

            NetworkTests.AddInterface(graph, SolutionGraphTests.NewDeviceWithModule(graph, project, "D2", out slot), network, "192.168.0.254");
            Assert.Null(NetworkHelper.FindNextFreeIpInNetwork(graph, network));
        }

        [Fact]
        public void ConnectorArticleJoinsTwoArticlesAndIsFoundByItsPorts()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            Slot slot;
            var first = SolutionGraphTests.NewDeviceWithModule(graph, project, "D1", out slot);
            var second = SolutionGraphTests.NewDeviceWithModule(graph, project, "D2", out slot);
            // The cable joins port P1 of the first module to port P2 of the second, and Disconnect
            // has to be given that same port pair.
            var cable = ConnectorArticleHelper.CreateAndConnect(graph, first, "P1", second, "P2", "CABLE");

            // A wrong port on the first side makes Disconnect throw instead of doing nothing.
            Assert.Throws<SolutionGraphException>(() => ConnectorArticleHelper.Disconnect(graph, first, "P2", second, "P2"));
            // The correct pair returns the very cable node that CreateAndConnect made, and
            // afterwards the first module has no ArticleConnection edges left.
            Assert.Same(cable, ConnectorArticleHelper.Disconnect(graph, first, "P1", second, "P2"));
            Assert.Empty(graph.GetOutgoingEdges(first, Cyravex.Graph.AggregationType.None).OfType<ArticleConnection>());
        }

        [Fact]
        public void DecisionGraphListsGroupsCategoriesAndOptions()
        {
            var graph = new DecisionGraph();
            var family = new DeviceFamily("S71500");
            var group = new SelectionGroup("G", "Standard");
            var category = new SelectionCategory("C", "Standard");
            var option = new SelectionOption("O");
            graph.Add(family);
            // Each Add links a parent to a child, which builds family, group, category and option
            // in that order. GetSelectionGroup later walks back from the option through its
            // category to reach the group.
            graph.Add(family, group);
            graph.Add(group, category);
            graph.Add(category, option);

            Assert.Same(group, graph.GetSelectionGroups(family).Single());
            Assert.Same(category, graph.GetSelectionCategories(group).Single());
            Assert.Same(option, graph.GetSelectionOptions(category).Single());
            Assert.Same(group, graph.GetSelectionGroup(option));
        }

        [Fact]
        public void SpinnerOptionWithEqualConditionComparesTheValues()
        {
            // With Value set to the string "24", CheckValue(24) is true and CheckValue(12) is
            // false. The stored text is therefore matched against the numeric argument.
            var spinner = new SpinnerOption("S", "Voltage", null, "0", "100", SpinnerOption.PropertyValues.ValueConditions.Equal);
            spinner.Value = "24";

            Assert.True(spinner.CheckValue(24));
            Assert.False(spinner.CheckValue(12));
        }

        [Fact]
        public void ShortOrderNumberIsLeftAsItIsForTheTst()
        {
            // An input too short to format comes back unchanged. A 16-character number gains
            // dashes after its 7th and 12th characters, so 6ES73901AE800AA0 becomes
            // 6ES7390-1AE80-0AA0.
            Assert.Equal("6ES7", Mlfbs.FormatMlfbForTst("6ES7"));
            Assert.Equal("6ES7390-1AE80-0AA0", Mlfbs.FormatMlfbForTst("6ES73901AE800AA0"));
        }

        [Fact]
        public void GraphPathPropertiesAreStoredAsScalarDictionariesAndReadBack()
        {
            var association = new IdentifiableAssociation();
            // The unrelated Other property shows that GetGraphPathProperties returns only the
            // graph-path entries, since Single below would fail otherwise.
            association.SetProperty("Other", "x");
            var values = new Dictionary<string, object> { { "Value", "24V" } };
            IdentifiableAssociationHelper.SetGraphPathProperties(association, new[]
            {
                new KeyValuePair<string, IScalarTypeDictionary<string, object>>("GraphPath{Voltage}", values.ToScalarTypeDictionary())
            });

            var read = association.GetGraphPathProperties().Single();
            Assert.Equal("GraphPath{Voltage}", read.Key);
            Assert.Equal("24V", read.Value["Value"]);
            // The static helper accepts a null association and yields an empty sequence for it.
            Assert.Empty(IdentifiableAssociationHelper.GetGraphPathProperties(null));
        }
    }
}
