/*
 * Builds solution graphs with the graph's create methods and helpers and checks the structure they
 * produce. NewGraph makes a graph holding one solution and one project. NewDeviceWithModule adds a
 * device with a three-slot rack and a module in the first slot, and the other test classes reuse
 * both helpers. The remaining tests move articles between slots, insert and replug slots, sort
 * racks, and remove devices, checking which nodes leave the graph with them.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Xunit;

namespace Cyravex.Business.SelectionTool.Tests
{
    public class SolutionGraphTests
    {
        internal static ISolutionGraph NewGraph(out Project project)
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            // Single fails unless the factory created exactly one project, which is handed back
            // through the out parameter.
            project = graph.GetProjects(graph.GetSolution()).Single();
            return graph;
        }

        /// <summary>
        /// Order numbers are derived from the device name, so D1 gives rack RACK-D1 and module
        /// CPU-D1. The out slot is the first of the three slots, the one holding the module.
        /// </summary>
        internal static Module NewDeviceWithModule(ISolutionGraph graph, Project project, string name, out Slot slot)
        {
            var device = graph.CreateDevice(project, name, "S71500");
            var rack = graph.CreateRack(device, "RACK-" + name);
            slot = graph.CreateSlots(rack, new[] { "1", "2", "3" }).First();
            return graph.CreateModule(slot, "CPU-" + name);
        }

        [Fact]
        public void BuildsSolutionWithProjectDevicesAndArticles()
        {
            Project project;
            var graph = NewGraph(out project);
            Slot slot;
            var module = NewDeviceWithModule(graph, project, "D1", out slot);
            var accessory = graph.CreateAccessory(module, "ACC");
            var device = graph.GetDevices(project).Single();

            Assert.Equal(new[] { "CPU-D1" }, graph.GetModulesPluggedInRacks(device).Select(m => m.Mlfb));
            Assert.Same(slot, graph.GetSlot(module));
            // Slots are numbered 0, 1 and 2 in creation order, independent of the names "1" to "3"
            // they were created with.
            Assert.Equal(new[] { 0, 1, 2 }, graph.GetSlots(graph.GetRack(slot)).Select(s => s.SlotPositionInRack));
            Assert.Same(accessory, graph.GetAccessories(module).Single());
            Assert.Same(device, graph.GetDevice(accessory));
            // GetArticles collects the device's rack, module and accessory. Both sides are sorted,
            // so the order of the walk does not matter.
            Assert.Equal(new[] { "RACK-D1", "CPU-D1", "ACC" }.OrderBy(m => m), graph.GetArticles<Article>(device).Select(a => a.Mlfb).OrderBy(m => m));
        }
        [Fact]
        public void RemovesAndMovesDevicesAndArticles()
        {
            Project project;
            var graph = NewGraph(out project);
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), network);
            Slot slot;
            var first = NewDeviceWithModule(graph, project, "D1", out slot);
            var firstInterface = NetworkTests.AddInterface(graph, first, network, "192.168.0.1");
            // The second call overwrites slot, so the rack and slot list below belong to D2, whose
            // module sits in slots[0].
            var second = NewDeviceWithModule(graph, project, "D2", out slot);
            NetworkTests.AddInterface(graph, second, network, "192.168.0.2");
            var rack = graph.GetRack(slot);
            var slots = graph.GetSlots(rack).ToList();

            // Moving right shifts D2's module from slot 0 into slot 1. The emptied slot 0 then
            // targets the rack itself.
            RackHelper.MoveArticleInSlot(graph, rack, slots[0], RackHelper.MoveDirection.Right);
            Assert.Same(second, slots[1].Target);
            Assert.Same(rack, slots[0].Target);
            Assert.Same(slots[1], graph.GetSlot(second));

            // Removing D1's device also removes its module and interface. The network stays
            // because D2 is still connected to it.
            graph.Remove(graph.GetDevice(first));
            Assert.False(graph.ExistsIdentifiable(first));
            Assert.False(graph.ExistsIdentifiable(firstInterface));
            Assert.True(graph.ExistsIdentifiable(network));
            Assert.Equal(new[] { "D2" }, graph.GetDevices(project).Select(d => d.Name));

            // With its last connected device gone, the network is removed as well.
            graph.Remove(graph.GetDevice(second));
            Assert.False(graph.ExistsIdentifiable(network));
            // The module already left the graph with its device, so removing it again throws
            // GraphException.
            Assert.Throws<GraphException>(() => graph.Remove(second, true));
        }

        [Fact]
        public void MovingRightWithAnArticleInTheLastSlotKeepsIt()
        {
            Project project;
            var graph = NewGraph(out project);
            var rack = graph.CreateRack(graph.CreateDevice(project, "D1", "S71500"), "RACK-D1");
            var slots = graph.CreateSlots(rack, new[] { "1", "2", "3" }).ToList();
            var module = graph.CreateModule(slots[2], "CPU-D1");

            // Slot 0 is empty and the module already fills the last slot, so the move has nowhere
            // to go and changes nothing.
            RackHelper.MoveArticleInSlot(graph, rack, slots[0], RackHelper.MoveDirection.Right);

            Assert.Same(module, slots[2].Target);
        }

        [Fact]
        public void MovingLeftPullsTheArticlesIntoTheGapAndEmptiesTheLastSlot()
        {
            Project project;
            var graph = NewGraph(out project);
            var rack = graph.CreateRack(graph.CreateDevice(project, "D1", "S71500"), "RACK-D1");
            var slots = graph.CreateSlots(rack, new[] { "1", "2", "3" }).ToList();
            var first = graph.CreateModule(slots[1], "CPU-D1");
            var second = graph.CreateModule(slots[2], "DI-D1");

            // The start is slot 0 empty, CPU in 1 and DI in 2. After the two left moves, CPU is in
            // 0, DI is in 1, and the last slot is empty and targets the rack.
            RackHelper.MoveArticleInSlot(graph, rack, slots[2], RackHelper.MoveDirection.Left);
            RackHelper.MoveArticleInSlot(graph, rack, slots[1], RackHelper.MoveDirection.Left);

            Assert.Equal(new object[] { first, second, rack }, slots.Select(s => s.Target));
        }

        [Fact]
        public void InsertedSlotAfterTheLastSlotIsAppended()
        {
            Project project;
            var graph = NewGraph(out project);
            Slot slot;
            NewDeviceWithModule(graph, project, "D1", out slot);
            var rack = graph.GetRack(slot);
            var appended = SolutionFactory.CreateSlot();

            // Position 3 is one past the last of positions 0 to 2, so the slot is appended and no
            // existing slot shifts.
            RackHelper.InsertSlot(graph, rack, 3, appended);

            Assert.Equal(new[] { 0, 1, 2, 3 }, graph.GetSlots(rack).Select(s => s.SlotPositionInRack).OrderBy(p => p));
            Assert.Same(rack, appended.Target);
        }

        [Fact]
        public void RacksSortByTheirPositionInTheDevice()
        {
            Project project;
            var graph = NewGraph(out project);
            var device = graph.CreateDevice(project, "D1", "S7400");
            var second = SolutionFactory.CreateRack("RACK-2");
            var first = SolutionFactory.CreateRack("RACK-1");
            // Racks are added out of order, position 1 before 0. GetRacks with sorting must
            // therefore order them by position, not by insertion.
            DeviceHelper.AddRack(graph, device, second, 1);
            DeviceHelper.AddRack(graph, device, first, 0);

            Assert.Equal(new[] { "RACK-1", "RACK-2" }, DeviceHelper.GetRacks(graph, device, true).Select(r => r.Mlfb));
        }

        [Fact]
        public void ARepluggedModuleWithItsOwnSlotsLeavesItsFormerSlot()
        {
            Project project;
            var graph = NewGraph(out project);
            Slot first;
            var module = NewDeviceWithModule(graph, project, "D1", out first);
            var rack = graph.GetRack(first);
            // Gives the module a slot of its own before it is replugged.
            ModuleHelper.AddSlot(graph, module, SolutionFactory.CreateSlot());
            var added = SolutionFactory.CreateSlot();
            RackHelper.InsertSlot(graph, rack, 3, added);

            // The module goes into the appended slot and then back into the first. It must end in
            // first, with the appended slot empty and targeting the rack.
            SlotHelper.RePlug(graph, added, module);
            SlotHelper.RePlug(graph, first, module);

            Assert.Same(first, graph.GetSlot(module));
            Assert.Same(rack, added.Target);
        }
    }
}
