/*
 * Builds one rack device in the Env solution graph and refreshes a LimitsViewModel for it. It then
 * feeds the first limit item to ProviderHelper.CreateLimitsData to check the printed table. A
 * second test checks that a view model that was never refreshed offers no configuration control.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Logging;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Product.Limits.ViewModel;
using Xunit;

namespace Cyravex.SelectionTool.Product.Limits.Tests
{
    /// <summary>
    /// A device's limits checked against its configuration, as the print providers refresh them
    /// (without statistics: 035's StatisticsService reads the screen size from WPF, so none is built).
    /// </summary>
    public class LimitsTests
    {
        private readonly ISolutionGraph _graph = Env.Get<ISolutionGraph>();

        /// <summary>
        /// The last constructor argument is left null.
        /// </summary>
        private LimitsViewModel CreateViewModel() =>
            new LimitsViewModel(Env.Get<IProductService>(), Env.Get<IStateMachineClientBusiness>(), Env.Get<ICalculationServiceLocator>(),
                _graph, Env.Get<IChangeTrackingService>(), Env.Get<ILogger>(), null);

        [Fact]
        public void TheModuleCountOfAnS71500_IsCheckedAgainstItsCpu_AndPrinted()
        {
            var device = _graph.CreateDevice(Env.NewProject("Line"), "PLC_1", "S7_1500");
            var rack = S71500Helper.CreateRack(_graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Env.Get<IProductService>(), _graph, rack);
            // Orders the slots by position and skips the first two, so the two modules go into the
            // third and fourth slots.
            var slots = _graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).Skip(2).ToList();
            _graph.CreateModule(slots[0], "6ES7511-1AK02-0AB0");
            _graph.CreateModule(slots[1], "6ES7521-1BH00-0AB0");

            var viewModel = CreateViewModel();
            viewModel.Refresh(device, false);
            var item = viewModel.LimitItems.First();
            Assert.Equal("Limits.ModuleCount", item.LimitName);

            // Only the first limit item is printed, with the given title and the invariant
            // culture; Assert.Single demands exactly one print entry back.
            var printed = Assert.Single(ProviderHelper.CreateLimitsData(viewModel.LimitItems.Take(1), Env.Get<ITextAppComponent>(), false, "Limits: PLC_1", CultureInfo.InvariantCulture));
            Assert.Equal("Limits: PLC_1", printed.IdentifiableText);
            // The table holds exactly one row, for the one limit item printed.
            var row = Assert.Single(printed.Table.Rows.Cast<System.Data.DataRow>());
            Assert.Equal(new object[] { "1", "32" }, row.ItemArray);
        }

        [Fact]
        public void WithNoDeviceSelected_ThereIsNoConfigurationControl()
        {
            // Refresh is never called, so this view model has no device.
            Assert.False(CreateViewModel().HasConfigurationControl);
        }
    }
}
