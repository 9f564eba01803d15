using System;
using System.Linq;
using System.Threading;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// The pin assignment of a module with its front connector, read from 035's data folder.
    /// </summary>
    public class PinAssignmentTests
    {
        [Fact]
        public void AModuleWithItsFrontConnector_GivesTheConnectorsTerminals_WithTheModulesSignalsBesideThem()
        {
            Assert.NotNull(Env.Products); // the program's services behind the service locator
            var result = PinAssignmentHelper.CreatePinAssignments(new[]
            {
                Tuple.Create("6ES7521-1BH00-0AB0", "6ES7592-1AM00-0XB0"),
                // No accessory, or one without pins: no table.
                Tuple.Create("6ES7521-1BH00-0AB0", ""),
                Tuple.Create("6ES7521-1BH00-0AB0", "6ES7511-1AK02-0AB0")
            });

            var (mlfb, accessory, table) = Assert.Single(result);
            Assert.Equal(("6ES7521-1BH00-0AB0", "6ES7592-1AM00-0XB0"), (mlfb, accessory));
            // Columns 0..2 of the connector's positions and a last assignment column; a terminal
            // no signal is mapped to keeps its assignment cell empty.
            Assert.Equal(new[] { "Terminal 1", "Assignment 1", "Terminal 2", "Assignment 2" }, table.Columns.Cast<System.Data.DataColumn>().Select(column => column.ColumnName));
            Assert.Equal(new[] { "1", "", "21", "DI1" }, table.Rows[0].ItemArray);
            Assert.Equal(new[] { "2", "DI0", "", "" }, table.Rows[1].ItemArray);
        }

        /// <summary>
        /// The pin assignment popup refreshed twice with the CPU, which has no pin assignment: it lists the CPU
        /// once as undefined.
        /// </summary>
        [Fact]
        public void ThePopupRefreshedAgain_ListsAnUndefinedModuleOnce()
        {
            Assert.NotNull(Env.Products);
            var popup = new PinAssignmentViewModel(new ConfiguratorCore());
            for (var i = 0; i < 2; i++)
            {
                popup.Refresh(new[] { "6ES7511-1AK02-0AB0" });
                Assert.True(SpinWait.SpinUntil(() => !popup.CreatePinAssignmentRunning, 10000));
            }

            Assert.Equal(new[] { "6ES7511-1AK02-0AB0" }, popup.UndefinedMlfbs);
            popup.Dispose();
        }
    }
}
