using System.Linq;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Cyravex.Tests.Shared;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Tests
{
    /// <summary>
    /// The mall products configurator on the shipped data, in the program's container: offered for a
    /// motors device (DriveTechnology family), it opens the motors' configurator of the mall, whose
    /// finished configuration names a motor of that type, shown with the type's default text. (The
    /// command that puts the article on the device builds 003's DeviceFactoryService, which loads WPF.)
    /// </summary>
    public class MallDataTests
    {
        [Fact]
        public void AMotorsDevice_IsOfferedTheMall_AndItsConfiguredMotorIsAMotorsArticle()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Axis"), "Motor_1", "Motors");
            Assert.Equal("DriveTechnology", products.GetDeviceFamily("Motors").Name);
            Assert.Contains("MallProductsConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));
            Assert.Equal("MPSM", MallProductsHelper.GetMetaInfos(products, device, null).DeviceKmat);

            var result = MallProductsHelper.FilterConfiguratorResult("<html><ns1:config xmlns:ns1=\"urn:dt\" status=\"complete\" material=\"1FK7\">" +
                "<ns1:mlfb ordernumber=\"1FK7032-5AK71-1LG0\"/><ns1:savedata>UEsDBA==</ns1:savedata></ns1:config></html>");
            var mlfb = result.ExtractedMlfbs.Single().Mlfb;
            Assert.Contains(mlfb, products.GetArticlesForDeviceType("Motors"));

            var texts = container.Resolve<ITextProvider<string>>();
            Assert.Equal("Motor", MallProductsHelper.GetArticleText(mlfb, "Master", "Motors", texts));
            Assert.Equal("Motor accessory", MallProductsHelper.GetArticleText(mlfb, "Accessory", "Motors", texts));
        }
    }
}
