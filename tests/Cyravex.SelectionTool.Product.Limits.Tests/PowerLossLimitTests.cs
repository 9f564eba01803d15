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
    /// The Limits context of the shipped S7-1500 type gives the limits view the power loss that
    /// its calculation service calculates from the modules in its rack.
    /// </summary>
    public class PowerLossLimitTests
    {
        private readonly ISolutionGraph _graph = Env.Get<ISolutionGraph>();

        [Fact]
        public void AnS71500ShowsThePowerLossOfItsModules()
        {
            var device = _graph.CreateDevice(Env.NewProject("Press"), "PLC_3", "S7_1500");
            var rack = S71500Helper.CreateRack(_graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Env.Get<IProductService>(), _graph, rack);
            var slots = _graph.GetSlots(rack).ToDictionary(slot => slot.Name);
            _graph.CreateModule(slots["1"], "6ES7511-1AK02-0AB0");
            _graph.CreateModule(slots["3"], "6ES7526-1BH00-0AB0");
            _graph.CreateModule(slots["4"], "6ES7526-2BF00-0AB0");

            var viewModel = new LimitsViewModel(Env.Get<IProductService>(), Env.Get<IStateMachineClientBusiness>(), Env.Get<ICalculationServiceLocator>(),
                _graph, Env.Get<IChangeTrackingService>(), Env.Get<ILogger>(), null);
            viewModel.Refresh(device, false);

            Assert.Equal(new[] { "Limits.ModuleCount", "Limits.PowerLoss", "Limits.CurrentConsumption" }, viewModel.LimitItems.Select(item => item.LimitName));
            var powerLoss = viewModel.LimitItems.Single(item => item.LimitName == "Limits.PowerLoss");
            Assert.Equal(15.9, ((CalculationResult)powerLoss.LimitProperties.Rows[0][0]).ValueWithUnit.AsUnit(Unit.Watt).AsDouble(), 6);
            Assert.Equal(3, powerLoss.DetailsLimitsProperties.Rows.Count - 1);
        }
    }
}
