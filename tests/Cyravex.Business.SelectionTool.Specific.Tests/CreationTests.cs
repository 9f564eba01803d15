/*
 * Tests that device helpers create racks and slots with the expected names, types and positions in
 * a solution graph. They also test IO-Link master-to-device connections and port numbers, Profibus
 * free-address lists, and IPC order-number checks. Each test builds on _graph, a fresh graph with
 * one solution and one project. Names produces the expected slot names and addresses as
 * invariant-culture number strings.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Business.SelectionTool.Specific.Network;
using Cyravex.Business.SelectionTool.Specific.SitopPsu8600;
using Xunit;

namespace Cyravex.Business.SelectionTool.Specific.Tests
{
    public class CreationTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test starts from an
        /// empty solution and project.
        /// </summary>
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");

        private Project Project => _graph.GetProjects(_graph.GetSolution()).Single();

        /// <summary>
        /// For example, Names(2, 3) gives "2", "3", "4". Invariant culture keeps the digits
        /// independent of the machine's culture.
        /// </summary>
        private static string[] Names(int start, int count) => Enumerable.Range(start, count).Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void DevicesGetTheirRacksAndSlots()
        {
            var rack = Psu8600Helper.CreateRackAndSlots(_graph, _graph.CreateDevice(Project, "PSU", "SitopPsu8600"));
            Assert.Equal(Names(0, 7), _graph.GetSlots(rack).Select(s => s.Name));
            // Slots already exist on this rack, so a second CreateSlots call returns false.
            Assert.False(Psu8600Helper.CreateSlots(_graph, rack));
            Assert.Equal(0, rack.ProposedOrderQuantity);

            var station = _graph.CreateDevice(Project, "SP", "ET200SP");
            Assert.Equal(Names(0, 33), _graph.GetSlots(Et200SpHelper.CreateRackAndSlots(station, _graph)).Select(s => s.Name));
            var extension = Et200SpHelper.CreateEt200AlRackAndSlots(_graph, station);
            Assert.Equal("Extension", extension.RackType);
            // The extension rack's slots continue at 66, so 16 slots are named 66 to 81.
            Assert.Equal(Names(66, 16), _graph.GetSlots(extension).Select(s => s.Name));

            var racks = S7300Helper.CreateRacks(_graph, _graph.CreateDevice(Project, "CPU", "S7300"), 2).ToList();
            // Asking for two racks gives a central rack followed by an extension rack.
            Assert.Equal(new[] { "Central", "Extension" }, racks.Select(r => r.RackType));
        }

        [Fact]
        public void Et200MpRackGetsThePowerSlotAndSlotsZeroToThirtyOne()
        {
            var rack = IoSystems.Mp.Helper.CreateRackEt200Mp(_graph.CreateDevice(Project, "MP", "ET200_MP"), _graph);

            // The power slot "100" comes first, followed by slots 0 to 31.
            Assert.Equal(new[] { "100" }.Concat(Names(0, 32)), _graph.GetSlots(rack).Select(s => s.Name));
        }

        [Fact]
        public void Et200AlCentralAndExtensionRacksTakeTheirOwnPositions()
        {
            var racks = IoSystems.Al.Helper.CreateConcreteRacksAndSlots(_graph.CreateDevice(Project, "AL", "ET200AL"), _graph);

            // The results are sorted, so the order the helper returns racks in does not matter;
            // the central rack takes position 0 and the extension rack position 1.
            Assert.Equal(new[] { "Central:0", "Extension:1" }, racks.Select(r => r.RackType + ":" + RackHelper.GetRackPosition(_graph, r)).OrderBy(r => r));
        }

        [Fact]
        public void IoLinkMasterConnectsDevicesOnItsFreePorts()
        {
            var rack = Psu8600Helper.CreateRackAndSlots(_graph, _graph.CreateDevice(Project, "M", "ET200SP"));
            var master = _graph.CreateModule(_graph.GetSlots(rack).First(), "MASTER");
            var device = _graph.CreateDevice(Project, "D", "IoLinkDevice");
            var slave = _graph.CreateModule(device, "SLAVE");
            var ioLink = SolutionFactory.CreateNetworkInterface("X1", "IoLink", 1, false);
            ArticleHelper.AddNetworkInterfaceAndPorts(_graph, slave, ioLink, null);

            // The device is connected on the first free port. The next free port afterwards is
            // "1", so the first was "0".
            IoLinkCommandAndRuleHelper.CreateMasterSlaveIoLinkConnection(master, IoLinkCommandAndRuleHelper.GetAvailablePortNumber(master, _graph), device, _graph);

            Assert.Equal("1", IoLinkCommandAndRuleHelper.GetAvailablePortNumber(master, _graph));
            Assert.Equal(0, IoLinkCommandAndRuleHelper.GetIoLinkDevicePortNumber(device, _graph));
            // The master's own device is not connected as a slave, so its port number is -1.
            Assert.Equal(-1, IoLinkCommandAndRuleHelper.GetIoLinkDevicePortNumber(_graph.GetDevice(master), _graph));
            Assert.Same(slave, IoLinkCommandAndRuleHelper.GetIoLinkSlaves(_graph, master).Single());
            Assert.Same(slave, IoLinkBusinessHelper.GetModulesInSlots(device, _graph).Single());

            var network = SolutionFactory.CreateNetwork("IoLink");
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), network);
            // Before this step the slave is the device's module in its slots. After connecting it
            // to the network at address "2", the interface runs as an IO-Link device and the slot
            // query returns nothing.
            IoLinkCommandAndRuleHelper.ConnectArticleToMasterNetwork(slave, true, _graph, network, "2");
            Assert.Equal("IoLinkDevice", ioLink.RunningMode);
            Assert.Empty(IoLinkBusinessHelper.GetModulesInSlots(device, _graph));
        }

        [Fact]
        public void IoLinkSlaveOfADeviceWithAnEmptyFirstSlotIsItsFirstModule()
        {
            var rack = Psu8600Helper.CreateRackAndSlots(_graph, _graph.CreateDevice(Project, "M", "ET200SP"));
            var master = _graph.CreateModule(_graph.GetSlots(rack).First(), "MASTER");
            var device = _graph.CreateDevice(Project, "D", "IoLinkDevice");
            // The device's rack has slots "1" and "2", and only the last holds a module. The test
            // expects that module to be found as the slave even though the first slot is empty.
            var slave = _graph.CreateModule(_graph.CreateSlots(_graph.CreateRack(device, "RACK"), new[] { "1", "2" }).Last(), "SLAVE");

            IoLinkCommandAndRuleHelper.CreateMasterSlaveIoLinkConnection(master, "0", device, _graph);

            Assert.Same(slave, IoLinkCommandAndRuleHelper.GetIoLinkSlaves(_graph, master).Single());
        }

        [Fact]
        public void ProfibusOffersTheAddressesNotTakenOnTheNetwork()
        {
            var network = SolutionFactory.CreateNetwork("Profibus");
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), network);
            foreach (var address in new[] { "1", "2" })
            {
                var networkInterface = SolutionFactory.CreateNetworkInterface("DP", "Profibus", 1, false);
                ArticleHelper.AddNetworkInterfaceAndPorts(_graph, _graph.CreateModule(_graph.CreateDevice(Project, address, "S7300"), "CPU"), networkInterface, null);
                networkInterface.Address = address;
                NetworkHelper.Connect(_graph, networkInterface, network);
            }

            // Addresses 1 and 2 are taken. Asking for node "2" leaves out 1 but keeps 2, so the
            // result is 0 followed by 2 to 125. Without a network, all 126 addresses from 0 to 125
            // are offered.
            Assert.Equal(new[] { "0" }.Concat(Names(2, 124)), ProfibusHelper.GetAddressSpace(_graph, network, "2"));
            Assert.Equal(Names(0, 126), ProfibusHelper.GetAddressSpace(_graph, null, null));
        }

        [Fact]
        public void IpcOrderNumbersAreCheckedAgainstTheSoftwareControllerRules()
        {
            // The same order number is checked against different IPC types. An unknown IPC type is
            // rejected.
            Assert.True(InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(null, "BoxIpc427D", "6AG4140-3CC13-3DA0"));
            Assert.False(InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(null, "BoxIpc427D", "6AG4140-3CC13-0BA0"));
            Assert.True(InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(null, "BoxIpc427D", "6AG4140-3CC13-0DA0"));
            Assert.False(InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(null, "BoxIpc227E", "6ES7647-8BD41-4GB0"));
            Assert.False(InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(null, "UnknownIpc", "6AG4140-3CC13-3DA0"));

            Assert.True(IpcMlfbsForControlElementsHelper.DoesIpcNeedControlElements("6AV7250-0DA00-0AA0"));
            var panel = SolutionFactory.CreateDevice("IPC", "PanelIpc477DPro");
            // Support for control elements depends on both the order number and the device type:
            // the same number is rejected for a different IPC.
            Assert.True(IpcMlfbsForControlElementsHelper.DoesIpcSupportControlElements("6AV7250-0DA00-0AA0", panel));
            Assert.False(IpcMlfbsForControlElementsHelper.DoesIpcSupportControlElements("6AV7250-0BA00-0AA0", panel));
            Assert.False(IpcMlfbsForControlElementsHelper.DoesIpcSupportControlElements("6AV7250-0DA00-0AA0", SolutionFactory.CreateDevice("IPC", "BoxIpc427D")));
        }
    }
}
