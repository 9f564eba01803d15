using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.IO.Zip;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Product.SizerConfigurator.Helpers;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SizerConfigurator.Tests
{
    /// <summary>
    /// The SIZER configurator on the shipped data, in the program's container: offered for a drive
    /// system device (DriveTechnology family), whose drives SIZER returns with converters of the
    /// SizerDriveSystem type. SIZER itself is not here: its project file comes back as SIZER writes it
    /// (a zip holding Configuration.xml, whose public part names a component group per drive), and the
    /// helper (internal, so called by reflection) unpacks it and reads the drives into a solution through
    /// 003's device factories. (The update command that then puts them into the drive system's group is
    /// a business command, whose transaction runs in 017's SolutionGraphAppComponent with its WPF dialogs.)
    /// </summary>
    public class SizerDataTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ADriveSystemDevice_IsOfferedTheSizer_AndSizersDrivesComeBackWithTheirConverters()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Machine");
            var device = graph.CreateDevice(project, "Drives_1", "SizerDriveSystemProject");
            Assert.Equal("DriveTechnology", products.GetDeviceFamily("SizerDriveSystemProject").Name);
            Assert.Contains("SizerConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));
            Assert.Equal(new[] { "6SL3210-1KE11-8UF2", "6SL3210-1KE12-3UF2" }, products.GetArticlesForDeviceType("SizerDriveSystem").OrderBy(mlfb => mlfb));

            XNamespace xs = SizerConstants.SiemensNamespace;
            Directory.CreateDirectory(_folder);
            var configuration = Path.Combine(_folder, SizerConstants.ConfigurationXml);
            new XElement(xs + "siemensIndustryConfiguration", new XAttribute(XNamespace.Xmlns + "xs", xs),
                new XElement(xs + "business", new XAttribute("status", "complete"),
                    new XElement(xs + "public",
                        new XElement(xs + "componentGroup", new XAttribute("name", "Conveyor"), new XAttribute("referenceID", "1"),
                            new XElement(xs + "component", new XAttribute("orderNo", "6SL3210-1KE11-8UF2"), new XAttribute("quantity", "2"), new XAttribute("description", "G120C"))),
                        new XElement(xs + "componentGroup", new XAttribute("name", "Pump"), new XAttribute("referenceID", "2"),
                            new XElement(xs + "component", new XAttribute("orderNo", "6SL3210-1KE12-3UF2"), new XAttribute("quantity", "1"), new XAttribute("description", "G120C")))))).Save(configuration);
            var sizerProject = Path.Combine(_folder, "temp", device.Name + SizerConstants.Extension);
            Directory.CreateDirectory(Path.GetDirectoryName(sizerProject));
            var zipService = container.Resolve<IZipService>();
            zipService.PackArchiveRecursively(new ZipProperties(sizerProject, new[] { configuration }));

            Assert.True(SizerConfiguratorTests.Helper<bool>("UnpackConfigurationFile", sizerProject, zipService));
            var drives = SizerConfiguratorTests.Helper<ISolutionGraph>("DeserializeConfigurationFile", sizerProject, container.Resolve<IIndustryConfigurationService>());
            Assert.All(drives.GetDevices(), drive => Assert.Equal("SizerDriveSystem", drive.DeviceTypeId));
            Assert.Equal(new[] { Tuple.Create("Conveyor", "6SL3210-1KE11-8UF2", 2), Tuple.Create("Pump", "6SL3210-1KE12-3UF2", 1) },
                drives.GetDevices().SelectMany(drive => drives.GetAccessories(drive).Select(article => Tuple.Create(drive.Name, article.Mlfb, article.ProposedOrderQuantity))));
        }
    }
}
