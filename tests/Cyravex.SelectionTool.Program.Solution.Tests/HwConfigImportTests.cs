using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Platform.HwConfig.Import;
using Cyravex.SelectionTool.Platform.HwConfig.Import.S7ImportHelper;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Solution.Tests
{
    /// <summary>
    /// File > HW Config import (003's HwConfigImportCommand) runs in SolutionGraphAppComponent, which holds 007's
    /// WPF dialog service, and its MLFB converter and accessory windows are WPF: the steps its handlers take are
    /// run here on a file of our own, with the program's container, down to the S7-300 importer that 035's import
    /// service picks for the station (its device type lookup asks the structured context of 024's AppComponent
    /// about the rail's pattern number, and AppComponent resolves WPF services).
    /// </summary>
    public class HwConfigImportTests
    {
        [Fact]
        public void HwConfigFile_BecomesAStationWithItsConvertedModules()
        {
            var container = ProgramContainer.Create(typeof(HwConfigImportTests).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var products = container.Resolve<IProductService>();
            var culture = container.Resolve<ILocaleAppComponent>().CurrentCulture;
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            File.WriteAllLines(file, new[]
            {
                "FILEVERSION \"3.2\"",
                "STATION S7300 , \"Line 3\"",
                "BEGIN", "END",
                "RACK 0, \"6ES7 390-1???0-0AA0\", \"Station-3\"",
                "BEGIN", "END",
                "RACK 0, SLOT 2, \"6ES7 314-1AG14-0AB0\" \"LATEST\", \"CPU 314\"",
                "BEGIN", "END",
                "RACK 0, SLOT 4, \"6ES7 321-1BH01-0AA0\", \"DI 16\"",
                "BEGIN", "END",
            });

            // OnHwConfigImportExecute: the file is parsed and its order numbers go to the MLFB converter.
            var device = HwConfigParse.Parse(file, products, culture).Single();
            Assert.Equal(new[] { "6ES7314-1AG14-0AB0", "6ES7321-1BH01-0AA0" }, HwConfigImportHelper.GetAllMlfbs(new[] { device }));

            // OnConvertMlfbsResultTechMessage: the converter replaces the old input module.
            HwConfigImportHelper.ReplaceMlbs(new[] { device }, new[] { new KeyValuePair<string, object>("6ES7321-1BH01-0AA0", "6ES7321-1BH02-0AA0") });

            // OnAccessoryImportResult: the import service creates the solution and project and hands the station
            // with the accessory window's S7-300 settings to its importer.
            ISolutionGraph graph = new SolutionGraph();
            var project = graph.CreateProject(graph.CreateSolution("HW Config Import"), "HwConfig_Import");
            var settings = new KeyValueContainer<string, object>();
            settings.Properties.Add("ConnectionTechnology", "SpringContacts");
            var station = HwConfigS7300ImportHelper.ImportDevice(device, graph, products, project, settings, culture, out var unknown);

            Assert.Empty(unknown);
            Assert.Same(station, graph.GetDevices(project).Single());
            Assert.Equal("Station-3", station.Name);
            var modules = graph.GetModulesPluggedInRacks(station).ToDictionary(module => ArticleHelper.GetSlot(graph, module).Name);
            Assert.Equal("6ES7314-1AG14-0AB0", modules["2"].Mlfb);
            Assert.Equal("6ES7321-1BH02-0AA0", modules["4"].Mlfb);

            // The signal module gets the front connector of the connection technology chosen (spring-loaded, not
            // its accessory type's default screw-type group).
            Assert.Equal(new[] { "6ES7392-1BJ00-0AA0" }, graph.GetAccessories(modules["4"]).Select(accessory => accessory.Mlfb));
        }

        /// <summary>
        /// 051's accessory import window (its view model holds a WPF Visibility) asks the product service, for each
        /// station's device type, the settings it offers and hands their defaults, keyed by setting name, to the importer.
        /// </summary>
        [Fact]
        public void S7300_OffersConnectionTechnologyAndCableToTheAccessoryWindow()
        {
            var container = ProgramContainer.Create(typeof(HwConfigImportTests).Assembly);
            var products = container.Resolve<IProductService>();

            var informations = products.GetHwConfigInformations(new DeviceType("S7_300", products.GetDeviceFamily("S7_300")));

            Assert.Equal(new[] { "ConnectionTechnology", "ConnectionCable" }, informations.Select(item => item.SettingName));
            var technology = Assert.IsType<PropertyGridComboBoxItem>(informations[0]);
            Assert.Equal(new[] { "ScrewContacts", "SpringContacts" }, technology.PossibleValues.Select(value => value.Key));
            Assert.Equal("ScrewContacts", technology.DefaultValue);
            Assert.Equal("False", informations[1].DefaultValue);
        }
    }
}
