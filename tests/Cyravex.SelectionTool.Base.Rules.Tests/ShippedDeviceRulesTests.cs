using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Xunit;

namespace Cyravex.SelectionTool.Base.Rules.Tests
{
    /// <summary>
    /// The rules as the solution component loads them, fired on a correctly built S7-1500 of the
    /// shipped data: the CPU in its slot, an input module beside it, the device's default properties.
    /// </summary>
    public class ShippedDeviceRulesTests
    {
        [Fact]
        public void ACorrectS71500OfTheShippedData_RaisesNoError()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var engine = new RulesEngine();
            engine.AddGlobal(graph);
            engine.AddGlobal(Env.Products);
            engine.AddGlobal(ServiceLocator.Current.GetInstance<ITextProvider<string>>());
            engine.AddGlobal(ServiceLocator.Current.GetInstance<INonPersistentProductService>());
            engine.AddGlobal(ServiceLocator.Current.GetInstance<IGroupService>());
            engine.AddGlobal(new CalculationServiceLocator());
            RulesLoader.Load(engine);
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "PLC_1", "S7_1500");
            var rack = S71500Helper.CreateRack(graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Env.Products, graph, rack);
            var slots = graph.GetSlots(rack).ToDictionary(slot => slot.Name);
            graph.CreateModule(slots["1"], "6ES7511-1AK02-0AB0");
            graph.CreateModule(slots["3"], "6ES7521-1BH00-0AB0");

            // The device's own rules after the graph of the device, as the solution component fires them.
            var rules = new[] { engine.GetRule(typeof(CreateDeviceGraphRule)) }.Concat(engine.Groups.Single(group => group.Name == "Cyravex.SelectionTool.Business.Rules.S71500").Rules).ToList();
            var s71500 = new RulesGroup("S7_1500", new NormalizedFunc<Device>(d => true), rules);
            engine.AddGroup(s71500);
            engine.Assert(device);
            engine.FireAllRules(new IRulesGroup[0], new[] { s71500 }, new IRulesGroup[0]);

            // A standard CPU in a standard device, in its slot: the rules leave hints (front connector,
            // power module), no error.
            Assert.DoesNotContain(engine.ConstraintViolations, violation => violation.Rule.RuleType == "Error");
            Assert.Equal("Standard", device.GetProperty("Failsafe"));
        }
    }
}
