/*
 * Round-trips solution graphs and catalog items through the serializers and compares the reloaded
 * copies with what was built. Graphs go through the XML graph serializer, rebuilt by a
 * SolutionGraphFactory, and through the binary SerializationHelper, which also deep-clones catalog
 * trees. Reloaded nodes are looked up again by the Ids of the originals. A last test checks the
 * user-selection helper that rewrites order numbers stored on plant configurations.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Runtime.Serialization;
using Xunit;

namespace Cyravex.Business.SelectionTool.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void SerializesAndReloadsTheSolutionGraph()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), network);
            Slot slot;
            var module = SolutionGraphTests.NewDeviceWithModule(graph, project, "D1", out slot);
            var ni = NetworkTests.AddInterface(graph, module, network, "192.168.0.1");
            var second = SolutionGraphTests.NewDeviceWithModule(graph, project, "D2", out slot);
            // An IoDevice connection from D1's interface to D2's interface is added as a graph
            // edge. The edge count compared after reload therefore includes it alongside the
            // network links.
            var connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = "IoDevice";
            connection.Source = ni;
            connection.Target = NetworkTests.AddInterface(graph, second, network, "192.168.0.2");
            graph.AddEdge(connection);

            var xml = GraphXmlSerializer.Serialize(graph);
            // The factory passed to Deserialize produces the reloaded graph, and the next
            // assertion expects its concrete type to be SolutionGraph.
            var reloaded = (ISolutionGraph)GraphXmlSerializer.Deserialize(xml, new SolutionGraphFactory());

            Assert.IsType<SolutionGraph>(reloaded);
            // Equal node and edge totals show that the round trip neither dropped nor duplicated
            // anything.
            Assert.Equal(graph.Nodes.Count(), reloaded.Nodes.Count());
            Assert.Equal(graph.Edges.Count(), reloaded.Edges.Count());
            var reloadedProject = reloaded.GetProjects(reloaded.GetSolution()).Single();
            var device = reloaded.GetDevices(reloadedProject).Single(d => d.Name == "D1");
            var reloadedModule = reloaded.GetModulesPluggedInRacks(device).Single();
            Assert.Equal("CPU-D1", reloadedModule.Mlfb);
            // The module was plugged into the first of three slots, which has position 0 and must
            // keep it after reload.
            Assert.Equal(0, reloaded.GetSlot(reloadedModule).SlotPositionInRack);
            var reloadedNetwork = reloaded.GetIdentifiable<Network>(network.Id);
            Assert.Equal(new[] { "D1", "D2" }, NetworkHelper.GetConnectedDevices(reloaded, reloadedNetwork).Select(d => d.Name).OrderBy(n => n));
            // NetworkingVisibility is never set in this test, yet it must read true on the
            // reloaded network.
            Assert.True(reloadedNetwork.NetworkingVisibility);
            var reloadedInterface = reloaded.GetIdentifiable<NetworkInterface>(ni.Id);
            Assert.Equal("192.168.0.1", reloadedInterface.Address);
            // Single requires the IoDevice connection to be the interface's only direct outgoing
            // connection. Its Hard aggregation, also never set here, must survive the reload.
            Assert.Equal(AggregationType.Hard, reloaded.GetDirectOutgoingConnections(reloadedInterface).Single().Aggregation);
        }

        [Fact]
        public void BinarySavedSolutionGraphKeepsOptionsConnectorsAndMedia()
        {
            // The industry configuration keeps the solution graph in this binary form.
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            var container = SolutionFactory.CreateConfigurationOptionContainer();
            ConfigurationOptionHelper.AddConfigurationOptionContainer(graph, graph.GetSolution(), container);
            var baseOption = SolutionFactory.CreateBaseConfigurationOption("Base", "Base note");
            ConfigurationOptionHelper.AddConfigurationOption(graph, baseOption);
            // Set by hand after the option is added, so the reload must keep the changed flag.
            container.ConfigurationOptionsInitialized = true;
            var plug = SolutionFactory.CreateConnector("Plug");
            graph.AddNode(plug);
            var cable = SolutionFactory.CreateCable("CABLE", 5);
            // The cable and the wireless LAN get different Y positions, so the checks show that
            // each node keeps its own value.
            cable.NetworkingPositionY = 12.5;
            graph.AddNode(cable);
            var wirelessLan = SolutionFactory.CreateWirelessLan();
            wirelessLan.NetworkingPositionY = 7.5;
            graph.AddNode(wirelessLan);

            // Binary round trip with no factory argument; the generic argument only types the
            // result as ISolutionGraph.
            var reloaded = SerializationHelper.Deserialize<ISolutionGraph>(SerializationHelper.Serialize(graph));

            var reloadedOption = reloaded.GetIdentifiable<ConfigurationOption>(baseOption.Id);
            Assert.True(reloadedOption.IsBaseOption);
            Assert.Equal("Base note", reloadedOption.Note);
            Assert.True(reloaded.GetIdentifiable<ConfigurationOptionContainer>(container.Id).ConfigurationOptionsInitialized);
            Assert.Equal(ConnectorTypes.Plug, reloaded.GetIdentifiable<Connector>(plug.Id).ConnectorType);
            var reloadedCable = reloaded.GetIdentifiable<Cable>(cable.Id);
            Assert.True(reloadedCable.NetworkingVisibility);
            Assert.Equal(12.5, reloadedCable.NetworkingPositionY);
            var reloadedWirelessLan = reloaded.GetIdentifiable<WirelessLan>(wirelessLan.Id);
            Assert.True(reloadedWirelessLan.NetworkingVisibility);
            Assert.Equal(7.5, reloadedWirelessLan.NetworkingPositionY);
        }

        [Fact]
        public void CatalogItemKeepsItsTextTypeChildrenAndParentWhenSerialized()
        {
            // The folder has no article type and no parent, and the article child is given the
            // folder as its parent.
            var folder = new CatalogItem("F1", "Folder text", null, CatalogItem.CatalogItemTypes.Folder) { Position = "1" };
            folder.Children.Add(new CatalogItem("MLFB-1", "Article text", "A", CatalogItem.CatalogItemTypes.Article, folder));

            // DeepClone copies the whole tree, so the child's ParentCatalogItem must point at the
            // cloned folder, as the last assertion checks with Assert.Same.
            var reloaded = SerializationHelper.DeepClone<CatalogItem>(folder);

            Assert.Equal("Folder text", reloaded.Text);
            Assert.True(reloaded.IsFolder);
            // IsEnabled is never set here, yet it reads true on the copy.
            Assert.True(reloaded.IsEnabled);
            Assert.Equal("1", reloaded.Position);
            var article = reloaded.Children.Single();
            Assert.True(article.IsArticle);
            Assert.Equal("MLFB-1", article.Mlfb);
            Assert.Equal("A", article.ArticleType);
            Assert.Same(reloaded, article.ParentCatalogItem);
        }

        [Fact]
        public void ReplacingOrderNumbersKeepsTheOldProjectConversionOfUnstoredSelections()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            var stored = graph.CreateDevice(project, "P1", DeviceTypes.PlantConfigurations.PlantConfiguration);
            // P1 gets a stored selection text that mentions OLD, while P2 gets none.
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(stored, "S.Cpu:OLD;");
            var old = graph.CreateDevice(project, "P2", DeviceTypes.PlantConfigurations.PlantConfiguration);
            // Returned by the conversion delegate passed to GetUserSelections for a device without
            // stored selections.
            var converted = new[] { new KeyValuePair<string, string>("S.Cpu", "CPU") };

            // The mapping replaces OLD with NEW in every plant configuration of the graph that
            // holds stored selections.
            UserSelectionPersistenceHelper.ReplaceAllMlfbsInUserSelectionConfigurations(graph, new Dictionary<string, string> { { "OLD", "NEW" } });

            // The stored text keeps its key and format, and only the order number changes.
            Assert.Equal("S.Cpu:NEW;", UserSelectionPersistenceHelper.GetFormattedUserSelections(stored, "UserSelections"));
            // P2 has no stored selections, so the delegate's result comes back unchanged, and the
            // replacement left this path alone.
            Assert.Equal(converted, UserSelectionPersistenceHelper.GetUserSelections(old, device => converted));
        }
    }
}
