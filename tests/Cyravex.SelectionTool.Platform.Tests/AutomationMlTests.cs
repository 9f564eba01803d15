using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyravex.Business.SelectionTool.Services;
using Microsoft.Practices.Unity;
using Cyravex.Base.ValueObjects;
using Cyravex.SelectionTool.Platform.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The AutomationML export and import of the project import/export service. The IPC service
    /// (only IPC devices reach it) and the accessory type service (only accessories) are not given:
    /// both need the locale component. The import of a whole project maps role classes by scanning
    /// 035's types, views included, which Mono cannot load; the file is read back into the CAEX
    /// classes here.
    /// </summary>
    public class AutomationMlTests
    {
        private static ProjectImportExportService Service => new ProjectImportExportService(Catalogue.Container.Resolve<IDeviceFactoryService>(), Catalogue.Products, null, null);

        private static readonly WriterHeader Header = new WriterHeader { Id = "TST", Name = "Selection Tool", Vendor = "Cyravex", VendorUrl = "localhost" };

        [Fact]
        public void ExportOfASmallProject_IsValidAgainstTheShippedSchema_AndReadsBack()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".aml");
            var settings = new ExportSettings { ExportFilePath = file, SolutionGraph = SmallProject.Create(), WriterHeader = Header };

            XDocument document;
            using (IImportExportInformations exported = Service.ExportAsync(settings).Result)
            {
                document = XDocument.Load(exported.ExportStream);
                Assert.Contains("<WriterName>Selection Tool</WriterName>", exported.WriterHeaderInfo);
            }

            var schemas = new XmlSchemaSet();
            schemas.Add(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "CAEX_ClassModel_V2.15.xsd"));
            document.Validate(schemas, (sender, e) => throw e.Exception);
            Assert.Contains("OrderNumber:6ES7 521-1BH00-0AB0", document.ToString());

            using (var stream = new MemoryStream())
            {
                document.Save(stream);
                stream.Position = 0;
                var caex = AutomationMlSerializer.Deserialize(stream);
                var project = caex.InstanceHierarchy.Single().InternalElement.Single();
                var device = project.InternalElement.Single().InternalElement.Single();
                Assert.Equal("PLC_1", device.Name);
                Assert.Equal(2, device.InternalElement.Single().InternalElement.Length);
            }

            var log = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            Service.LogResultGraph(settings.SolutionGraph, log);
            Assert.Contains("\tPLC_1 (S7_1500)", System.IO.File.ReadAllLines(log));
        }

        [Fact]
        public void StreamWithoutAProject_ImportsNothing()
        {
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<project />")))
            {
                Assert.Null(Service.ImportAsync(stream).Result);
            }
        }
    }
}
