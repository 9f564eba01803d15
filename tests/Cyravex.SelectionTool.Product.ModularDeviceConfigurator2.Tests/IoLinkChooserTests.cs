using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// The chooser a port's + opens in the IO-Link editor of the S7-1500's CM 8xIO-Link (opened as
    /// <see cref="SlotEditorTests"/> opens it): 003's article chooser, rooted at the IO-Link
    /// catalogue's position "0".
    /// </summary>
    public class IoLinkChooserTests
    {
        [Fact]
        public void APortsChooser_ListsTheIoLinkDevices()
        {
            var device = Env.CreateS71500();
            var graph = Env.Graph;
            var core = new ConfiguratorCore { CurrentDevice = device };
            var popups = new PopupManagerViewModel(core);
            var overview = new ProductOverviewViewModel(core);
            var ioLinkSlot = graph.GetSlots(graph.GetRacks(device).Single()).OrderBy(slot => slot.SlotPositionInRack).ElementAt(3);
            graph.CreateModule(ioLinkSlot, "6ES7547-1JF00-0AB0");
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenIoLinkEditor, ActionSource.Slot, ioLinkSlot);
            var editor = Assert.IsType<IoLinkEditorViewModel>(popups.FullArea);

            editor.IoLinkListDevices[0].IoLinkDevices.Single().CreateElementCommand.Execute();

            var chooser = (ArticleChooserViewModel)Assert.IsType<IoLinkChooserPopupViewModel>(editor.PopupArea).Content;
            Assert.Equal(new[] { "6ES7141-5AH00-0BA0", "6ES7142-5AF00-0BA0" }, chooser.CatalogItems.SelectMany(folder => folder.Children).Select(item => item.CatalogItem.Mlfb));
            overview.Dispose();
            popups.Dispose();
        }
    }
}
