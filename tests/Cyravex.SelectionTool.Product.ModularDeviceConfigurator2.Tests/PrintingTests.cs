using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Cyravex.Base.Printing;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects;
using Cyravex.SelectionTool.Program.Navigation;
using Cyravex.ServiceLocation;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// What the configurator's print providers hand to the report.
    /// </summary>
    public class PrintingTests
    {
        /// <summary>
        /// An S7-1500 (its mounting rail as Env builds it) with its CPU in slot 2 and a module in slot 4: the slot list (the provider
        /// the module attaches to the printing service) lists both modules, past the empty slots before each.
        /// </summary>
        [Fact]
        public void TheSlotList_ListsEveryModuleOfTheRack_PastTheEmptySlotsBeforeIt()
        {
            // The test may run first in its assembly, before any locator is set.
            var locator = ServiceLocator.HasCurrent ? ServiceLocator.Current : null;
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            try
            {
                ProgramContainer.RegisterStatisticsBeforeWpf(container);
                container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                    container.Resolve<IMessenger>(), container.Resolve<ILogger>(), container.Resolve<ISolutionGraph>(),
                    container.Resolve<IProductApplicationService>(), container.Resolve<IChangeTrackingService>(), null));
                var graph = container.Resolve<ISolutionGraph>();
                var device = graph.CreateDevice(graph.CreateProject(graph.CreateSolution("Solution"), "Line 1"), "PLC_1", "S7_1500");
                var rack = S71500Helper.CreateRack(graph, device);
                rack.RackType = "Central";
                S71500Helper.CreateSlots(container.Resolve<IProductService>(), graph, rack);
                var slots = graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
                graph.CreateModule(slots[2], "6ES7511-1AK02-0AB0");
                graph.CreateModule(slots[4], "6ES7521-1BH00-0AB0");
                container.Resolve<ModularDeviceConfiguratorModule2>().Initialize();

                var provider = container.Resolve<IPrintingService>().Manager.GetProviders().OfType<ISingleContentPrintProvider>().Single(item => item.ProviderId == "SlotList");
                var slotList = Assert.IsType<SlotListPrintObject>(provider.GetPrintData(device).Content);

                Assert.Equal(new[] { "6ES7511-1AK02-0AB0", "6ES7521-1BH00-0AB0" }, slotList.SlotsData.Select(row => row.ArticleNumber).Where(mlfb => mlfb != string.Empty));
            }
            finally
            {
                ServiceLocator.SetAction(locator == null ? null : (System.Func<IServiceLocator>)(() => locator));
            }
        }

        /// <summary>
        /// A graphic of 300 x 500 for a frame of 200 x 400 overshoots by 100 both ways, but by more in width:
        /// it is scaled to the frame's width, 200 x 333, not to its height (240 x 400, too wide).
        /// </summary>
        [Fact]
        public void AGraphicTooLargeBothWays_IsScaledToFitTheFrame()
        {
            byte[] image;
            using (var bitmap = new Bitmap(300, 500))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                image = stream.ToArray();
            }

            var scaled = ProviderHelper.GetScaledGraphics2D(new List<GraphicObject> { new GraphicObject(300, 500, () => image) }, 200, 400);

            using (var stream = new MemoryStream(Assert.Single(scaled).GraphicByteArray))
            using (var result = Image.FromStream(stream))
            {
                Assert.Equal(new Size(200, 333), result.Size);
            }
        }
    }
}
