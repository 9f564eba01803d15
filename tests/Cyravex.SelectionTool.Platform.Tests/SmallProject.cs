using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// A project with one S7-1500 built as its device factory builds it: the mounting rail with the
    /// slots the catalogue gives it, the CPU in slot 1 and the digital input module in slot 2.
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
            graph.CreateModule(slots[0], Cpu);
            graph.CreateModule(slots[1], DigitalInput);
            return graph;
        }
    }
}
