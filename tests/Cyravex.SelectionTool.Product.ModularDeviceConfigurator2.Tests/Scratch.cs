using System;
using System.Linq;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details;
using Cyravex.Business.SelectionTool.Model;
using Xunit;
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    public class ScratchTests
    {
        [Fact] public void Vm() {
            var device = Program.CreateS71500();
            var core = new ConfiguratorCore { CurrentDevice = device };
            var vm = new MasterConfiguratorViewModel(core);
            Console.WriteLine("F");
            Console.WriteLine(string.Join(",", vm.ProductOverviewArea.GetAllSlotViewModel().Select(s => s.SlotName + ":" + s.IsActive)));
        }
    }
}
