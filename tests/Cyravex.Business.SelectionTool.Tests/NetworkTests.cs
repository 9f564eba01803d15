/*
 * Checks network wiring in the solution graph. A shared helper gives a device module an Ethernet
 * interface with a set address and connects it to a network. The tests then read back the
 * connected devices, the interface's network and the next free address. They also check which
 * message base types a network-removed message belongs to.
 */
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Xunit;

namespace Cyravex.Business.SelectionTool.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Creates interface X1, registers it and its ports under the module, and sets the address
        /// before connecting it to the network. SerializationTests and SolutionGraphTests reuse
        /// this helper to wire their devices.
        /// </summary>
        internal static NetworkInterface AddInterface(ISolutionGraph graph, Module module, Network network, string address)
        {
            var networkInterface = SolutionFactory.CreateNetworkInterface("X1", "Ethernet", 1, false);
            ArticleHelper.AddNetworkInterfaceAndPorts(graph, module, networkInterface);
            networkInterface.Address = address;
            NetworkHelper.Connect(graph, networkInterface, network);
            return networkInterface;
        }

        [Fact]
        public void ConnectsDevicesOverANetwork()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            Slot slot;
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), network);
            var first = AddInterface(graph, SolutionGraphTests.NewDeviceWithModule(graph, project, "D1", out slot), network, "192.168.0.1");
            AddInterface(graph, SolutionGraphTests.NewDeviceWithModule(graph, project, "D2", out slot), network, "192.168.0.2");

            // Names are sorted before the comparison, so the assertion does not depend on the
            // order in which GetConnectedDevices returns devices.
            Assert.Equal(new[] { "D1", "D2" }, NetworkHelper.GetConnectedDevices(graph, network).Select(d => d.Name).OrderBy(n => n));
            Assert.Same(network, NetworkHelper.GetNetwork(graph, first));
            // D1 and D2 hold the first two host addresses, so the next free one is expected to be
            // the address right after them.
            Assert.Equal("192.168.0.3", NetworkHelper.FindNextFreeIpInNetwork(graph, network).ToString());
        }

        [Fact]
        public void NetworkRemovedMessageIsARemovedMessage()
        {
            var network = SolutionFactory.CreateNetwork("Ethernet");

            // The message is held through its IdentifiableMessage base, so the checks below test
            // its runtime type against both the removed and the created message types.
            IdentifiableMessage message = new NetworkRemovedMessage(this, network);

            Assert.IsAssignableFrom<IdentifiableRemovedMessage>(message);
            Assert.False(message is IdentifiableCreatedMessage);
            Assert.Same(network, ((NetworkRemovedMessage)message).Network);
        }
    }
}
