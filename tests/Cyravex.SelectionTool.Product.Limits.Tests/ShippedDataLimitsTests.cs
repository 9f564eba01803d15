using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Units;
using Xunit;

namespace Cyravex.SelectionTool.Product.Limits.Tests
{
    /// <summary>
    /// The limits of an S7-1500 of the shipped data as its calculation service gives them to the
    /// limits view: the power loss and current consumption of its modules and the safety reaction
    /// time of its CPU (Other/SafetyReactionRuntimes.xml and the CPU's base load).
    /// </summary>
    public class ShippedDataLimitsTests
    {
        private readonly ISolutionGraph _graph = Env.Get<ISolutionGraph>();

        [Fact]
        public void AnS71500IsCalculatedFromItsModulesProperties()
        {
            var products = Env.Get<IProductService>();
            var device = _graph.CreateDevice(Env.NewProject("Hall"), "PLC_2", "S7_1500");
            var rack = S71500Helper.CreateRack(_graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(products, _graph, rack);
            var slots = _graph.GetSlots(rack).ToDictionary(slot => slot.Name);
            _graph.CreateModule(slots["1"], "6ES7511-1AK02-0AB0");
            _graph.CreateModule(slots["3"], "6ES7526-1BH00-0AB0");
            _graph.CreateModule(slots["4"], "6ES7526-2BF00-0AB0");
            var service = Env.Get<ICalculationServiceLocator>().GetCalculationDetailsService(new DeviceType("S7_1500", products.GetDeviceFamily("S7_1500")), products);

            // CPU 5.7 W, F-DI 4.5 W, F-DQ 5.7 W.
            Assert.Equal(15.9, service.CalculateAsResult("Limits.PowerLoss.Typic", device, _graph).ValueWithUnit.AsUnit(Unit.Watt).AsDouble(), 6);
            // The sums of the nominal and maximum currents.
            var current = ((DataTable)service.CalculateAsResult("Limits.CurrentConsumption", device, _graph).Value).Rows[0].ItemArray.Cast<CalculationResult>().ToList();
            Assert.Equal(0.81, current[1].ValueWithUnit.AsUnit(Unit.Ampere).AsDouble(), 6);
            Assert.Equal(1.04, current[2].ValueWithUnit.AsUnit(Unit.Ampere).AsDouble(), 6);
            // The reaction time's parts: the F-DI's 12 ms, the CPU's twice (twice 0.6 ms + 0.5 ms of the
            // modules' runtimes + its 2.4 ms base load, rounded up) = 10 ms, the F-DQ's 10 ms.
            var safety = service.CalculateDetails("Limits.SafetyReactionTime.Max", device, _graph).Rows.Cast<DataRow>()
                .ToDictionary(row => ((CalculationResult)row[0]).ValueWithUnit.AsString(), row => ((CalculationResult)row[2]).ValueWithUnit.AsUnit(Unit.MilliSecond).AsDouble());
            Assert.Equal(12, safety["6ES7526-1BH00-0AB0"], 6);
            Assert.Equal(10, safety["6ES7511-1AK02-0AB0"], 6);
            Assert.Equal(10, safety["6ES7526-2BF00-0AB0"], 6);
            // The total: with both failsafe modules central no bus time is added, 12 ms + 10 ms + 10 ms.
            var total = ((DataTable)service.CalculateAsResult("Limits.SafetyReactionTime.Max", device, _graph).Value).Rows[0];
            Assert.Equal(32, ((CalculationResult)total[1]).ValueWithUnit.AsUnit(Unit.MilliSecond).AsDouble(), 6);
        }
    }
}
