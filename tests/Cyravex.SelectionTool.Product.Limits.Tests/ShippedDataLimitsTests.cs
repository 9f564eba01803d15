using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.Product.Limits.ViewModel;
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

        /// <summary>
        /// An S7-1500 with the CPU, the F-DI and the F-DQ of the shipped data in its central rack.
        /// </summary>
        private Device CreateS71500(string project, string name)
        {
            var device = _graph.CreateDevice(Env.NewProject(project), name, "S7_1500");
            var rack = S71500Helper.CreateRack(_graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Env.Get<IProductService>(), _graph, rack);
            var slots = _graph.GetSlots(rack).ToDictionary(slot => slot.Name);
            _graph.CreateModule(slots["1"], "6ES7511-1AK02-0AB0");
            _graph.CreateModule(slots["3"], "6ES7526-1BH00-0AB0");
            _graph.CreateModule(slots["4"], "6ES7526-2BF00-0AB0");
            return device;
        }

        [Fact]
        public void AnS71500IsCalculatedFromItsModulesProperties()
        {
            var products = Env.Get<IProductService>();
            var device = CreateS71500("Hall", "PLC_2");
            var service = Env.Get<ICalculationServiceLocator>().GetCalculationDetailsService(new DeviceType("S7_1500", products.GetDeviceFamily("S7_1500")), products);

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

        /// <summary>
        /// The Limits context of the shipped S7-1500 type gives the limits view the power loss that
        /// its calculation service calculates from the modules in its rack.
        /// </summary>
        [Fact]
        public void AnS71500ShowsThePowerLossOfItsModules()
        {
            var device = CreateS71500("Press", "PLC_3");

            var viewModel = new LimitsViewModel(Env.Get<IProductService>(), Env.Get<IStateMachineClientBusiness>(), Env.Get<ICalculationServiceLocator>(),
                _graph, Env.Get<IChangeTrackingService>(), Env.Get<ILogger>(), null);
            viewModel.Refresh(device, false);

            Assert.Equal(new[] { "Limits.ModuleCount", "Limits.PowerLoss", "Limits.CurrentConsumption" }, viewModel.LimitItems.Select(item => item.LimitName));
            var powerLoss = viewModel.LimitItems.Single(item => item.LimitName == "Limits.PowerLoss");
            // CPU 5.7 W, F-DI 4.5 W, F-DQ 5.7 W.
            Assert.Equal(15.9, ((CalculationResult)powerLoss.LimitProperties.Rows[0][0]).ValueWithUnit.AsUnit(Unit.Watt).AsDouble(), 6);
            Assert.Equal(3, powerLoss.DetailsLimitsProperties.Rows.Count - 1);
        }
    }
}
