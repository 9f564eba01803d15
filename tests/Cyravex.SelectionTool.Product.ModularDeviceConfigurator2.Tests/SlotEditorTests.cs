using System.Linq;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// The editors a slot's context menu opens. SlotViewModel can't be built here (it builds its
    /// picture, whose view models hold WPF types), nor can its Ident editor open (021's popup
    /// service shows a WPF popup): the test raises the action its OpenEditorCommand raises for the
    /// kinds "Slave" and "IoLink", which the product overview hands to the popup manager.
    /// </summary>
    public class SlotEditorTests
    {
        [Fact]
        public void ASlotsSlaveOrIoLinkEditor_OpensInTheConfiguratorsFullArea()
        {
            var device = Env.CreateS71500();
            var core = new ConfiguratorCore { CurrentDevice = device };
            var cpuSlot = Env.Graph.GetSlots(Env.Graph.GetRacks(device).Single()).OrderBy(slot => slot.SlotPositionInRack).ElementAt(2);
            var popups = new PopupManagerViewModel(core);
            var overview = new ProductOverviewViewModel(core);

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenSlaveEditor, ActionSource.Slot, cpuSlot);
            // The CPU is no AS-i master: the editor says so.
            Assert.Equal("No master module is plugged.", Assert.IsType<SlavesEditorViewModel>(popups.FullArea).ErrorText);

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenIoLinkEditor, ActionSource.Slot, cpuSlot);
            Assert.IsType<IoLinkEditorViewModel>(popups.FullArea);
            Assert.True(popups.IsPopupActiv);
            overview.Dispose();
            popups.Dispose();
        }
    }
}
