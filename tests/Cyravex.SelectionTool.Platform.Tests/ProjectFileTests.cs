/*
 * Checks how project files are saved, opened, imported and repaired. The save path serializes a
 * graph built by SmallProject into a stream, and the persistence provider writes that stream to a
 * temporary file. Open then reads the file back through the version converter, which reports
 * whether it converted and which version it found, and hands its preprocessed XML to a fresh
 * serializer. Other tests build graphs directly and run the import deserializer or the Rectify
 * helpers, which repair files of the older selection tool. xUnit builds one class instance per
 * test, so each test has its own file path.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Platform.File;
using Cyravex.SelectionTool.Platform.Persistent;
using Cyravex.SelectionTool.Platform.Version;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// A project saved as the program saves it (serialized, then written by the persistence
    /// provider) and opened as it opens it (version converter, then the serializer).
    /// </summary>
    public class ProjectFileTests
    {
        /// <summary>
        /// A new Guid per instance keeps tests from writing to the same temporary file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tia");

        private static FileVersionConverter CreateConverter()
        {
            // The converter's patch rules come from a resource embedded in the converter's own
            // assembly.
            return new FileVersionConverter(typeof(FileVersionConverter).Assembly.GetManifestResourceStream(EmbeddedResources.PatchDescription));
        }

        /// <summary>
        /// The converter must run first: the serializer never reads the file and only gets the
        /// XElement the converter produced.
        /// </summary>
        private ISolutionGraph Open(out bool converted, out string version)
        {
            var converter = CreateConverter();
            converted = converter.Convert(_file, out XElement preProcessedFile);
            version = converter.Version;
            var serializer = new TiaFileSerializer();
            serializer.Deserialize(preProcessedFile);
            return serializer.SolutionGraph;
        }

        [Fact]
        public void SavedProject_IsReadBackWithItsDevicesAndArticles()
        {
            using (var stream = new MemoryStream())
            {
                // The graph is serialized into the memory stream before the provider saves that
                // stream to the file set as its output medium.
                new TiaFileSerializer { SolutionGraph = SmallProject.Create() }.Serialize(stream);
                var provider = new FilePersistenceProvider();
                provider.SetOutputMedium(_file);
                provider.Save(stream);
            }

            var graph = Open(out bool converted, out string version);

            // A file written by the current program needs no conversion, and its version is that
            // of the running assemblies.
            Assert.False(converted);
            Assert.Equal(typeof(ProjectFileTests).Assembly.GetName().Version.ToString(), version);
            var device = graph.GetDevices(graph.GetProjects(graph.GetSolution()).Single()).Single();
            Assert.Equal(new[] { "PLC_1", "S7_1500" }, new[] { device.Name, device.DeviceTypeId });
            // Sorting removes any dependence on graph order. The third number is not placed by
            // SmallProject; it comes from the rack or slots its helpers create.
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0", "6ES7521-1BH00-0AB0", "6ES7590-1AB60-0AA0" }, graph.GetArticles(device).Select(a => a.Mlfb).OrderBy(m => m));
        }

        [Fact]
        public void FileOfAnOlderVersion_GetsItsVersionMovedToTheRoot()
        {
            var element = new TiaFileSerializer { SolutionGraph = SmallProject.Create() }.Serialize();
            // Removing the root version and putting one on the Solution node imitates the older
            // layout, which the converter recognizes and rewrites.
            element.Attribute("Version").Remove();
            element.Descendants("n").First(n => (string)n.Attribute("Type") == "Solution").SetAttributeValue("Version", "0.9.0.0");
            element.Save(_file);

            var graph = Open(out bool converted, out string version);

            Assert.True(converted);
            Assert.Equal("0.9.0.0", version);
            // After conversion the version belongs to the root only, so the solution no longer
            // holds it as a property.
            Assert.False(graph.GetSolution().Properties.ContainsKey("Version"));
            Assert.Single(graph.GetDevices());
        }

        [Fact]
        public void DamagedOrForeignFile_IsRefused()
        {
            // A truncated document already fails in the XML parser.
            System.IO.File.WriteAllText(_file, "<tiaselectiontool Version=\"1.0.0.0\"><business><graph>");
            Assert.Throws<XmlException>(() => Open(out _, out _));

            // A well-formed document with an unexpected root gets past the parser but is refused
            // by the serializer.
            System.IO.File.WriteAllText(_file, "<project Version=\"1.0.0.0\" />");
            Assert.Throws<TiaFileSerializerException>(() => Open(out _, out _));
        }

        /// <summary>
        /// A configuration file of another tool with an article whose network connection has
        /// properties of its own.
        /// </summary>
        [Fact]
        public void ImportedArticle_KeepsItsOwnPropertiesBesideThoseOfItsConnection()
        {
            // The article and its network connection both have a Comment. The assertion shows that
            // the connection's value X1 does not overwrite the article's own value.
            var file = XElement.Parse(
                "<siemensIndustryConfiguration><business><solution><projects><project><devices><device Type=\"S7_1500\"><articles>" +
                "<article OrderNumber=\"" + SmallProject.Cpu + "\"><properties><property><key>Comment</key><value>Line 6</value></property></properties>" +
                "<networkConnections><networkConnection><properties><property><key>Comment</key><value>X1</value></property></properties></networkConnection></networkConnections>" +
                "</article></articles></device></devices></project></projects></solution></business></siemensIndustryConfiguration>");
            var graph = SolutionFactory.CreateGraph();

            // Order numbers in the file are resolved against the test catalogue.
            new ImportFileXmlDeserializer(Catalogue.Products).Deserialize(graph, file);

            Assert.Equal("Line 6", graph.GetArticles(graph.GetDevices().Single()).Single().GetProperty("Comment"));
        }

        /// <summary>
        /// A file of the older selection tool is repaired after reading: the ET 200S's legacy
        /// address space key gives way to the key the calculation reads.
        /// </summary>
        [Fact]
        public void OlderSelectionToolFile_Et200SGetsItsAddressSpaceKeyRenamed()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 3");
            var station = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "IM_1", "ET200_S");
            station["PACK_ADDRESS_ROOM"] = "true";

            // ToList enumerates the sequence Rectify returns, so any work done during enumeration
            // has finished before the assertions run.
            SimaticSelectionToolEt200Helper.Rectify(graph, Catalogue.Products).ToList();

            // The string "true" is rewritten as "True" under the new key, and the legacy key is
            // removed.
            Assert.Equal("True", station["AdressSpacePack"]);
            Assert.False(station.Properties.ContainsKey("PACK_ADDRESS_ROOM"));
        }

        /// <summary>
        /// A controller's rack without an order number that already has its length keeps it.
        /// </summary>
        [Fact]
        public void OlderSelectionToolFile_RackWithoutOrderNumberKeepsItsLength()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 4");
            var station = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "PLC_1", "S7_1500");
            // An empty string stands for a rack that has no order number.
            var rack = graph.CreateRack(station, string.Empty);
            rack.SetProperty("RackLength", "160");

            SimaticSelectionToolS7Helper.Rectify(graph, Catalogue.Products).ToList();

            // The rack has no catalogue entry to take a length from, so the length it already held
            // must remain.
            Assert.Equal("160", rack.GetProperty("RackLength"));
        }

        /// <summary>
        /// A remote I/O station's rack without an order number that already has its length keeps
        /// it, and the station's repair goes on.
        /// </summary>
        [Fact]
        public void OlderSelectionToolFile_Et200SRackWithoutOrderNumberKeepsItsLength()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 5");
            var station = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "IM_1", "ET200_S");
            var rack = graph.CreateRack(station, string.Empty);
            rack.SetProperty("RackLength", "160");
            station["PACK_ADDRESS_ROOM"] = "true";

            SimaticSelectionToolEt200Helper.Rectify(graph, Catalogue.Products).ToList();

            Assert.Equal("160", rack.GetProperty("RackLength"));
            // Keeping the rack's length does not stop the key rename on the same station.
            Assert.Equal("True", station["AdressSpacePack"]);
        }

        /// <summary>
        /// A CPU whose only interface has no position in the article gets that interface anew from
        /// the catalogue.
        /// </summary>
        [Fact]
        public void InterfaceWithoutPosition_IsReplacedByTheOneOfTheCatalogue()
        {
            var graph = SmallProject.Create();
            var cpu = graph.GetArticles(graph.GetDevices().Single()).Single(article => article.Mlfb == SmallProject.Cpu);
            // Position -1 marks the interface as having no place in the article.
            graph.AddNetworkInterfaceAndPorts(cpu, SolutionFactory.CreateNetworkInterface("X1", "Profinet", -1, false));

#pragma warning disable 618
            TiaFileNetworkHelper.Rectify(graph, Catalogue.Products).ToList();
#pragma warning restore 618

            var networkInterface = graph.GetDirectNetworkInterfaces(cpu).Single();
            // The catalogue's interface brings position 1 and keeps the name and network type.
            Assert.Equal(new object[] { "X1", "Profinet", 1 }, new object[] { networkInterface.Name, networkInterface.NetworkType, networkInterface.PositionInArticle });
        }
    }
}
