using System.Linq;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SizerConfigurator.Tests
{
    /// <summary>
    /// The SIZER configurator on the shipped data, in the program's container: offered for a drive
    /// system device (DriveTechnology family), whose drives SIZER returns with converters of the
    /// SizerDriveSystem type. (SIZER itself is not here, and the update command that puts SIZER's
    /// result into the drive system's group builds 003's DeviceFactoryService, which loads WPF.)
    /// </summary>
    public class SizerDataTests
    {
        [Fact]
        public void ADriveSystemDevice_IsOfferedTheSizer_AndItsDrivesOfferTheConverters()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Machine");
            var device = graph.CreateDevice(project, "Drives_1", "SizerDriveSystemProject");
            Assert.Equal("DriveTechnology", products.GetDeviceFamily("SizerDriveSystemProject").Name);
            Assert.Contains("SizerConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));
            Assert.Equal(new[] { "6SL3210-1KE11-8UF2", "6SL3210-1KE12-3UF2" }, products.GetArticlesForDeviceType("SizerDriveSystem").OrderBy(mlfb => mlfb));
        }
    }
}
