using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// A project with one S7-1500 built as its device factory builds it: the mounting rail with the
    /// slots the catalogue gives it (0 power module, 1 power supply, 2 CPU, 3 and 4 modules), the
    /// CPU in slot 2 and the digital input module in slot 3.
    /// </summary>
    internal static class SmallProject
    {
        public const string Cpu = "6ES7511-1AK02-0AB0";
        public const string DigitalInput = "6ES7521-1BH00-0AB0";

        public static ISolutionGraph Create()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "PLC_1", "S7_1500");
            var rack = S71500Helper.CreateRack(graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Catalogue.Products, graph, rack);
            var slots = graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            graph.CreateModule(slots[2], Cpu);
            graph.CreateModule(slots[3], DigitalInput);
            return graph;
        }

        /// <summary>
        /// A project with one S7-300 station: the mounting rail with its slots, the CPU in slot 2
        /// and the digital input module in slot 4.
        /// </summary>
        public static ISolutionGraph CreateS7300(out Device station)
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 2");
            station = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "Station_1", "S7_300");
            var rack = S7300Helper.CreateRacks(graph, station).Single();
            S7300Helper.CreateSlots(Catalogue.Products, graph, rack);
            var slots = graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            graph.CreateModule(slots[0], "6ES7314-1AG14-0AB0");
            graph.CreateModule(slots[1], "6ES7321-1BH02-0AA0");
            return graph;
        }
    }
}
