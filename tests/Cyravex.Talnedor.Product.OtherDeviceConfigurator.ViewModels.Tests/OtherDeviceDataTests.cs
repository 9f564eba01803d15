using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels.Tests
{
    /// <summary>
    /// The other device configurator on the shipped data, in the program's container: offered for an
    /// other device (OtherDevices family), an article row of the device takes a product of another
    /// maker from the catalogue, which names itself and keeps its maker. (The row is made for the
    /// device's article as the master view model makes it; the master, which follows the selected
    /// device of the business state machine, is not run here.)
    /// </summary>
    public class OtherDeviceDataTests
    {
        [Fact]
        public void AnOtherDevice_IsOfferedTheConfigurator_AndItsArticleTakesAForeignProduct()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Line"), "Scanner_1", "OtherDevice");
            Assert.Equal("OtherDevices", products.GetDeviceFamily("OtherDevice").Name);
            Assert.Contains("OtherDeviceConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));
            Assert.Equal(new[] { "9AB1000-0AA00", "9AB1000-0AB00" }, products.GetArticlesForDeviceType("OtherDevice").OrderBy(mlfb => mlfb));

            graph.AddArticle(device, SolutionFactory.CreateArticle("1"));
            var row = new ArticleViewModel(container.Resolve<ILocaleAppComponent>(), products, graph.GetArticles<Article>(device).Single());
            row.Mlfb = "9AB1000-0AB00";
            row.Maker = "OtherDeviceConfigurator.Makers.Siemens";

            Assert.True(row.IsKnownArticle);
            Assert.Equal("OtherDeviceConfigurator.Makers.Other", row.Maker);
            Assert.StartsWith("Barcode scanner", row.Name);
            Assert.Equal(new[] { "9AB1000-0AB00" }, graph.GetArticles<Article>(device).Select(article => article.Mlfb));
        }
    }
}
