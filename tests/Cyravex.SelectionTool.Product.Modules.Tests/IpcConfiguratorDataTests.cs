using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Printing.Constants;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Microsoft.Practices.Unity;
using Xunit;
using PrintingHelper = Cyravex.Base.Prism.SelectionTool.Printing.Utility.PrintingHelper;

namespace Cyravex.SelectionTool.Product.Modules.Tests
{
    /// <summary>
    /// The IPC configurator on the shipped data: offered for an IPC type of the IPC product file
    /// (data/Ipc/Ipc.capd, App.config's IpcCapdFile), whose type context gives the IPC's order number, changed
    /// by the memory chosen.
    /// </summary>
    public class IpcConfiguratorDataTests
    {
        [Fact]
        public void AnIpcOfTheProductFile_IsOfferedTheIpcConfigurator_AndItsMemoryChoiceGivesTheOrderNumber()
        {
            var graph = Env.Container.Resolve<ISolutionGraph>();
            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var device = graph.CreateDevice(graph.CreateProject(solution, "Ipcs"), "IPC_1", "BoxIpc227E");
            Assert.Contains("IpcConfigurator", Env.Container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var ipc = Env.Container.Resolve<IIpcService>();
            var capd = Env.Container.Resolve<IXmlResourceService>().GetPathOfProductDefinitionGraph("Ipc");
            var types = ipc.GetIpcTypes(ipc.GetIpcFamilyStructure(capd)).Select(type => type.Name).ToList();
            Assert.Equal(new[] { "BoxIpc227E", "PanelIpc277E" }, types);
            var structure = ipc.GetIpcTypeStructure("BoxIpc227E", capd, false);
            Assert.Equal("6AG4141-1AA17-0FA0", ipc.GetIpcMasterMlfb(structure));

            // 003's MasterViewModel can't be built under Mono (its order number refresh names WPF's MessageBoxButton),
            // so the choice goes through the IPC service it calls: the memory's 4 GB value gives the new order number.
            var memory = ipc.GetIpcOptions(structure).Single();
            Assert.Equal(new[] { "Memory2GB", "Memory4GB" }, memory.Value.Select(value => value.Name));
            Assert.Equal("6AG4141-1AA17-0FB0", ipc.UpdateIpcMlfbByOption(structure, memory.Value.Last(), memory.Key));
        }

        /// <summary>
        /// The price of an IPC order number takes each component's value that sets the number's characters: the
        /// BoxIpc227E's "...0FB0" is priced with its 4 GB memory (prices given as the edited prices IpcService passes).
        /// </summary>
        [Fact]
        public void TheIpcPriceOfAnOrderNumber_UsesTheValueItsCharactersSelect()
        {
            var ipc = Env.Container.Resolve<IIpcService>();
            var capd = Env.Container.Resolve<IXmlResourceService>().GetPathOfProductDefinitionGraph("Ipc");
            var structure = (IProductDefinitionGraph)ipc.GetIpcTypeStructure("BoxIpc227E", capd, false);
            var values = structure.GetInputElements<OptionListValue>().ToList();
            var prices = new Dictionary<string, long>
            {
                { values.Single(value => value.Name == "Memory2GB").Id, 10000 },
                { values.Single(value => value.Name == "Memory4GB").Id, 30000 }
            };

            var price = IpcHelper.GetTotalPriceForIpc(structure, PriceType.L, structure.GetSelectedProductType(), "6AG4141-1AA17-0FB0", prices);

            Assert.Equal(30000, price.CurrentPriceCents);
        }

        /// <summary>
        /// 042's export hands the print service the presenter's print object (here one with the IPC's order number: the
        /// presenter names WPF) under "IpcConfiguratorData" and this template; the print manager's ReportCreator then
        /// builds the logo's graphic presenter (a WPF view model), so the test goes beneath it: the template loaded and
        /// the report exported as the print manager does, the logo empty.
        /// </summary>
        [Fact]
        public void TheIpcExport_WritesTheIpcOnItsTemplatesPage()
        {
            var report = PrintingHelper.CreateReportWithTemplate(AppDomain.CurrentDomain.BaseDirectory + ConfigurationHelper.DataFolderPath + @"IpcConfigurator\Printing\Templates\IpcConfiguratorTemplate.mrt");
            report.RegBusinessObject("LogoData", "LogoData", new LogoPrintObject(() => new byte[0]));
            report.RegBusinessObject("IpcConfiguratorData", "IpcConfiguratorData", new IpcPrintObject { Mlfb = "6AG4141-1AA17-0FA0" });
            report.Dictionary.SynchronizeBusinessObjects(4);
            report.Render(false);
            var options = new PrintOptions { TargetPath = Path.Combine(Path.GetTempPath(), "IpcExport.pdf"), TargetFormat = PrintFormats.Pdf };
            PrintingHelper.Export(options, report);

            var lines = File.ReadAllLines(options.TargetPath);
            Assert.Contains("--- Page 1: IpcConfigurator", lines);
            Assert.Contains("IpcConfiguratorData.Mlfb: 6AG4141-1AA17-0FA0", lines);
        }
    }
}
