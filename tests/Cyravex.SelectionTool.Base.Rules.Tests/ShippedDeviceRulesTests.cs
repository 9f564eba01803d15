using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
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
    /// The rules as the solution component loads them, fired on correctly built devices of the shipped
    /// data: an S7-1500 (the CPU in its slot, an input module beside it, the device's default
    /// properties) and an S7-300 with an output module.
    /// </summary>
    public class ShippedDeviceRulesTests
    {
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
        private readonly RulesEngine _engine = new RulesEngine();

        public ShippedDeviceRulesTests()
        {
            _engine.AddGlobal(_graph);
            _engine.AddGlobal(Env.Products);
            _engine.AddGlobal(ServiceLocator.Current.GetInstance<ITextProvider<string>>());
            _engine.AddGlobal(ServiceLocator.Current.GetInstance<INonPersistentProductService>());
            _engine.AddGlobal(ServiceLocator.Current.GetInstance<IGroupService>());
            _engine.AddGlobal(new CalculationServiceLocator());
            RulesLoader.Load(_engine);
        }

        /// <summary>The device's own rules after the graph of the device, as the solution component fires them.</summary>
        private void FireDeviceRules(Device device, string group)
        {
            var rules = new[] { _engine.GetRule(typeof(CreateDeviceGraphRule)) }.Concat(_engine.Groups.Single(g => g.Name == "Cyravex.SelectionTool.Business.Rules." + group).Rules).ToList();
            var deviceGroup = new RulesGroup(device.DeviceTypeId, new NormalizedFunc<Device>(d => true), rules);
            _engine.AddGroup(deviceGroup);
            _engine.Assert(device);
            _engine.FireAllRules(new IRulesGroup[0], new[] { deviceGroup }, new IRulesGroup[0]);
        }

        [Fact]
        public void ACorrectS71500OfTheShippedData_RaisesNoError()
        {
            var device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "PLC_1", "S7_1500");
            var rack = S71500Helper.CreateRack(_graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Env.Products, _graph, rack);
            var slots = _graph.GetSlots(rack).ToDictionary(slot => slot.Name);
            _graph.CreateModule(slots["1"], "6ES7511-1AK02-0AB0");
            _graph.CreateModule(slots["3"], "6ES7521-1BH00-0AB0");

            FireDeviceRules(device, "S71500");

            // A standard CPU in a standard device, in its slot: the rules leave hints (front connector,
            // power module), no error.
            Assert.DoesNotContain(_engine.ConstraintViolations, violation => violation.Rule.RuleType == "Error");
            Assert.Equal("Standard", device.GetProperty("Failsafe"));
        }

        /// <summary>
        /// HW Config export refuses a device with an error (017's GetCanExportHwConfigError): an S7-300 with the
        /// CPU 314 and a digital output module stays within the CPU's address space, so its rules raise none.
        /// </summary>
        [Fact]
        public void AnS7300WithCpu314AndAnOutputModule_RaisesNoErrorThatRefusesTheExport()
        {
            var device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "Station_1", "S7_300");
            var rack = S7300Helper.CreateRacks(_graph, device).Single();
            S7300Helper.CreateSlots(Env.Products, _graph, rack);
            var slots = _graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            _graph.CreateModule(slots[0], "6ES7314-1AG14-0AB0");
            _graph.CreateModule(slots[1], "6ES7322-1BH01-0AA0");

            FireDeviceRules(device, "S7_300");

            Assert.DoesNotContain(_engine.ConstraintViolations, violation => violation.Rule.RuleType == "Error" && violation.Object == device);
        }
    }
}
