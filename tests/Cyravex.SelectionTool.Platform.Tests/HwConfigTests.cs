using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Platform.HwConfig.Export;
using Cyravex.SelectionTool.Platform.HwConfig.Import;
using Cyravex.SelectionTool.Platform.HwConfig.Import.S7ImportHelper;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The HW Config export of a station and the parsing of the written file, with which the
    /// import starts; the import service then builds the graph in the culture of the locale
    /// component, which is not written yet.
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
        /// An ET 200pro station on no network that has no rack yet is exported with its heading
        /// only.
        /// </summary>
        [Fact]
        public void ExportOfAnEt200ProStationWithoutRack_WritesItsHeading()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 3");
            var station = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "Station_2", "ET200_PRO");

            new HwConfigExportService(graph, Catalogue.Products).Export(file, station, null);

            Assert.Contains("#Station_2 (ET200_PRO)", System.IO.File.ReadAllText(file));
        }

        /// <summary>
        /// A Profinet slave as the export writes it: the IP address sits in the interface module's
        /// slot 0 block, and the module after that block is read as a module of its own.
        /// </summary>
        [Fact]
        public void ModuleAfterTheSlotBlockWithTheIpAddress_IsParsed()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            System.IO.File.WriteAllLines(file, new[]
            {
                "IOSUBSYSTEM 100, IOADDRESS 1, \"6ES7 155-6AU01-0BN0\" \"LATEST\", \"Slave_1\"",
                "BEGIN",
                "END",
                "",
                "IOSUBSYSTEM 100, IOADDRESS 1, SLOT 0, \"6ES7 155-6AU01-0BN0\" \"LATEST\"",
                "AUTOCREATED",
                "BEGIN",
                "IPADDRESS \"C0A80002\"",
                "END",
                "",
                "IOSUBSYSTEM 100, IOADDRESS 1, SLOT 1, \"6ES7 131-6BF01-0BA0\", \"DI 8x24VDC ST\"",
                "BEGIN",
                "END",
            });

            var devices = HwConfigParse.Parse(file, Catalogue.Products, new CultureInfo("en")).ToList();

            Assert.Equal(new[] { "6ES7155-6AU01-0BN0", "6ES7155-6AU01-0BN0", "6ES7131-6BF01-0BA0" }, HwConfigImportHelper.GetAllMlfbs(devices));
        }

        /// <summary>
        /// A DP master system block that holds a parameter block is read as a network of the
        /// station before it.
        /// </summary>
        [Fact]
        public void MasterSystemWithParameters_IsParsedAsANetworkOfTheStation()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            System.IO.File.WriteAllLines(file, new[]
            {
                "IOSUBSYSTEM 100, IOADDRESS 1, \"6ES7 155-6AU01-0BN0\" \"LATEST\", \"Slave_1\"",
                "BEGIN",
                "END",
                "",
                "DPSUBSYSTEM 1, \"PROFIBUS(1): DP-Mastersystem (1)\"",
                "BEGIN",
                "PARAMETER",
                "\"configuration control\", \"1\"",
                "END",
                "END",
            });

            var device = HwConfigParse.Parse(file, Catalogue.Products, new CultureInfo("en")).Single();

            Assert.Single(device.MasterNetworks);
        }
    }
}
