using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// The editors a slot's context menu opens. SlotViewModel can't be built here (it builds its
    /// picture, whose view models hold WPF types), nor can its Ident editor open (021's popup
    /// service shows a WPF popup): the test raises the action its OpenEditorCommand raises for the
    /// kinds "Slave" and "IoLink", which the product overview hands to the popup manager; the Ident
    /// editor's reader choice is built as its CreateIdentItem builds it before showing it.
    /// </summary>
    public class SlotEditorTests
    {
        /// <summary>
        /// The S7-1500's CM 8xIO-Link: its editor offers its eight ports, and the chooser a port's +
        /// opens (003's article chooser, rooted at the IO-Link catalogue's position "0", with the
        /// editor's catalogue filter) lists the IO-Link devices within its address space. The
        /// ET 200SP's CM AS-i Master ST: its slaves editor finds the master.
        /// </summary>
        [Fact]
        public void ASlotHoldingAMaster_OpensItsEditorOnTheMaster()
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
            Assert.Equal(8, editor.IoLinkListDevices.Count);
            editor.IoLinkListDevices[0].IoLinkDevices.Single().CreateElementCommand.Execute();
            var chooser = (ArticleChooserViewModel)Assert.IsType<IoLinkChooserPopupViewModel>(editor.PopupArea).Content;
            Assert.Equal(new[] { "6ES7141-5AH00-0BA0", "6ES7142-5AF00-0BA0" }, chooser.CatalogItems.SelectMany(folder => folder.Children).Select(item => item.CatalogItem.Mlfb));

            var asiSlot = graph.CreateSlot(graph.CreateRack(graph.CreateDevice(graph.GetProject(device), "IO device_1", "ET200_SP"), "6ES5710-8MA11"), "1");
            graph.CreateModule(asiSlot, "3RK7137-6SA00-0BC1");
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenSlaveEditor, ActionSource.Slot, asiSlot);
            Assert.Null(Assert.IsType<SlavesEditorViewModel>(popups.FullArea).ErrorText);
            overview.Dispose();
            popups.Dispose();
        }

        /// <summary>
        /// The S7-300's ASM 475, a communication module of the RFID type: the reader choice of its
        /// Ident editor offers the project's RFID reader that the module takes, not its transponder.
        /// </summary>
        [Fact]
        public void TheIdentEditorsReaderChoice_OnAnRfidModule_OffersTheProjectsReaders()
        {
            var project = Env.Graph.GetProject(Env.CreateS71500());
            var graph = Env.Graph;
            var rack = graph.CreateRack(graph.CreateDevice(project, "PLC_2", "S7_300"), "6ES7390-1AB60-0AA0");
            var module = graph.CreateModule(graph.CreateSlot(rack, "4"), "6GT2002-0GA10");
            var reader = graph.CreateDevice(project, "RFID_1", "RfidSystems");
            graph.CreateModule(reader, "6GT2801-1CA10");
            graph.CreateModule(graph.CreateDevice(project, "RFID_2", "RfidSystems"), "6GT2600-0AD10");

            Assert.Same(reader, Assert.Single(new IdentItemChooserViewModel(module).ReaderItems).ReaderDevice);
        }
    }
}
