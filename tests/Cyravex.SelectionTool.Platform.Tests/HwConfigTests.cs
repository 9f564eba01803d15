using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Platform.HwConfig.Export;
using Cyravex.SelectionTool.Platform.HwConfig.Import;
using Cyravex.SelectionTool.Platform.HwConfig.Import.S7ImportHelper;
using Cyravex.ServiceLocation;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The HW Config export of a station and the parsing of the written file, with which the
    /// import starts; the import service then builds the graph in the culture of the locale
    /// component, which is not written yet. The S7-300 importer's front connectors come from the
    /// module's accessory type (003's reader, which the program's container gives).
    /// </summary>
    public class HwConfigTests
    {
        [Fact]
        public void ExportOfAStation_IsParsedBackWithItsModules()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            var graph = SmallProject.CreateS7300(out var station);

            new HwConfigExportService(graph, Catalogue.Products).Export(file, station, null);

            var text = System.IO.File.ReadAllText(file);
            Assert.Contains("#Station_1 (S7_300)", text);
            var devices = HwConfigParse.Parse(file, Catalogue.Products, new CultureInfo("en")).ToList();
            Assert.Equal("Station-1", devices.Single().DeviceName.Trim());
            Assert.Equal(new[] { "6ES7314-1AG14-0AB0", "6ES7321-1BH02-0AA0" }, HwConfigImportHelper.GetAllMlfbs(devices));
        }

        /// <summary>
        /// The S7-300 importer gives a signal module (an electronic module) the front connector of its
        /// accessory type (ModuleAccessories.capd), of the connection method chosen in the accessory window
        /// (spring-loaded, not the type's default screw-type group).
        /// </summary>
        [Fact]
        public void ImportOfAnS7300SignalModule_AddsItsFrontConnector()
        {
            // The program's container stands behind the service locator here; the catalogue's, which the other tests
            // read through it, goes back after.
            var catalogue = new ServiceLocatorService(Catalogue.Container);
            var container = ProgramContainer.Create(typeof(HwConfigTests).Assembly);
            try
            {
                FactoryPlugins.RegisterWithoutWpfServices(container);
                var products = container.Resolve<IProductService>();
                var culture = container.Resolve<ILocaleAppComponent>().CurrentCulture;
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
                System.IO.File.WriteAllLines(file, new[]
                {
                    "FILEVERSION \"3.2\"", "STATION S7300 , \"Line 3\"", "BEGIN", "END",
                    "RACK 0, \"6ES7 390-1???0-0AA0\", \"Station-3\"", "BEGIN", "END",
                    "RACK 0, SLOT 2, \"6ES7 314-1AG14-0AB0\" \"LATEST\", \"CPU 314\"", "BEGIN", "END",
                    "RACK 0, SLOT 4, \"6ES7 321-1BH02-0AA0\", \"DI 16\"", "BEGIN", "END",
                });
                var device = HwConfigParse.Parse(file, products, culture).Single();
                ISolutionGraph graph = new SolutionGraph();
                var project = graph.CreateProject(graph.CreateSolution("HW Config Import"), "HwConfig_Import");
                var settings = new KeyValueContainer<string, object>();
                settings.Properties.Add("ConnectionTechnology", "SpringContacts");

                var station = HwConfigS7300ImportHelper.ImportDevice(device, graph, products, project, settings, culture, out _);

                var modules = graph.GetModulesPluggedInRacks(station).ToDictionary(module => module.Mlfb);
                Assert.Equal(new[] { "6ES7392-1BJ00-0AA0" }, graph.GetAccessories(modules["6ES7321-1BH02-0AA0"]).Select(accessory => accessory.Mlfb));
            }
            finally
            {
                ServiceLocator.SetAction(() => catalogue);
            }
        }
    }
}
