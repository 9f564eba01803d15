/*
 * Builds a solution graph with devices and networks and drives LogicalNetworkPlugin over it. The
 * tests check which components it lists, the coordinates and colors it reports, and how Select,
 * AddToSelection, RemoveFromSelection and ClearSelection produce new Selection values. xUnit
 * creates a new instance per test, so each test gets a fresh graph and plugin.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical;
using Xunit;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Tests
{
    public class LogicalNetworkPluginTests
    {
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
        private readonly LogicalNetworkPlugin _plugin;

        public LogicalNetworkPluginTests()
        {
            // The plugin reads the graph through Services; the other two Services arguments are
            // left null.
            _plugin = new LogicalNetworkPlugin(new Services(_graph, null, null));
        }

        private Device AddDevice(string name, string networkType, out NetworkInterface networkInterface)
        {
            var device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), name, "OtherDevice");
            var article = SolutionFactory.CreateArticle("MLFB-" + name);
            _graph.AddArticle(device, article);
            // A null networkType gives a device with an article but no interface, and the out
            // parameter is null. Otherwise an interface of that type is created and attached with
            // its ports to the article.
            networkInterface = networkType == null ? null : SolutionFactory.CreateNetworkInterface(name + "-IF", networkType, 1, false);
            if (networkInterface != null)
            {
                _graph.AddNetworkInterfaceAndPorts(article, networkInterface);
            }
            return device;
        }

        private Network AddNetwork(string networkType)
        {
            var network = SolutionFactory.CreateNetwork(networkType);
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), network);
            return network;
        }

        [Fact]
        public void ShowsNetworkDevicesAndNetworks_SelectingAnInterfaceGreysOutWhatCannotJoinIt()
        {
            NetworkInterface pn, dp, none;
            var cpu = AddDevice("Cpu", NetworkTypes.Profinet, out pn);
            var drive = AddDevice("Drive", NetworkTypes.Profibus, out dp);
            AddDevice("Supply", null, out none);
            var ethernet = AddNetwork(NetworkTypes.Ethernet);
            var profibus = AddNetwork(NetworkTypes.Profibus);
            // The X coordinate is stored as a device property, which GetX reads back; no Y was
            // stored, so GetY gives 0.
            cpu.SetProperty("LogicalNetworkX", 120d);

            // The device without an interface is not listed, and the devices come before the
            // networks.
            Assert.Equal(new[] { cpu.Id, drive.Id, ethernet.Id, profibus.Id }, _plugin.GetComponents().Select(c => c.Id));
            Assert.Equal(120d, _plugin.GetX(cpu));
            Assert.Equal(0d, _plugin.GetY(cpu));
            Assert.Equal(NetworkTypes.Colors.ProfiBus, _plugin.GetColor(profibus));
            // The device gets no color; the network's color comes from NetworkTypes.Colors.
            Assert.Null(_plugin.GetColor(cpu));

            var selection = _plugin.Select(new Selection(new string[0], new string[0]), pn.Id);

            Assert.Equal(new[] { pn.Id }, selection.Selected);
            // Selecting the Profinet interface makes the Profibus interface, its device and the
            // Profibus network inactive, while the Ethernet network stays active. Both sides are
            // sorted because the order of the inactive set is not fixed.
            Assert.Equal(new[] { dp.Id, drive.Id, profibus.Id }.OrderBy(id => id), selection.Inactive.OrderBy(id => id));
        }

        [Fact]
        public void SelectingAnythingButAnInterface_SelectsItAlone_AndSelectionsAreOnlyEverReplaced()
        {
            NetworkInterface pn;
            var cpu = AddDevice("Cpu", NetworkTypes.Profinet, out pn);
            var first = _plugin.Select(new Selection(new string[0], new string[0]), pn.Id);

            // Selecting a device replaces the interface selection and empties the inactive set.
            var second = _plugin.Select(first, cpu.Id);
            Assert.Equal(new[] { cpu.Id }, second.Selected);
            Assert.Empty(second.Inactive);

            var added = _plugin.AddToSelection(second, new[] { "other" });
            // AddToSelection takes ids the graph doesn't hold, such as other, and keeps the ids
            // already selected.
            Assert.Equal(new[] { cpu.Id, "other" }, added.Selected.OrderBy(id => id == "other"));
            Assert.Equal(new[] { "other" }, _plugin.RemoveFromSelection(added, new[] { cpu.Id }).Selected);
            Assert.Empty(_plugin.ClearSelection(added).Selected);
            // The earlier selection is unchanged after the add, remove and clear calls, so each
            // call returns a new Selection.
            Assert.Equal(new[] { cpu.Id }, second.Selected);
        }
    }
}
