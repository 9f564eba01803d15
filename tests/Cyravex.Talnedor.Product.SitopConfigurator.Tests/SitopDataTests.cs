using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Product.SitopConfigurator.ViewModels;
using Cyravex.Tests.Shared;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopConfigurator.Tests
{
    /// <summary>
    /// The SITOP power supplies on the shipped data, in the program's container: the SITOP system and
    /// PSU8600 device types (PowerSupplies family) each offer two articles of the group PowerSupply;
    /// the one chosen for a device is shown by its article row with the article's text.
    /// </summary>
    public class SitopDataTests
    {
        [Fact]
        public void SitopSystemAndPsu8600_OfferTheirPowerSupplies_AndTheChosenOneIsShownWithItsText()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var offered = new[] { "SitopSystem", "SitopPsu8600" }.Select(type => products.GetArticlesForDeviceType(type).Where(mlfb => products.IsMemberOfArticleGroup(mlfb, "PowerSupply")).OrderBy(mlfb => mlfb).ToArray()).ToArray();
            Assert.Equal(new[] { new[] { "6EP3333-7SB00-0AX0", "6EP3334-7SB00-0AX0" }, new[] { "6EP3436-8MB00-2CY0", "6EP3437-8MB00-2CY0" } }, offered);
            Assert.Equal("PowerSupplies", products.GetDeviceFamily("SitopPsu8600").Name);

            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var device = graph.CreateDevice(graph.CreateProject(solution, "Cabinet"), "PS_1", "SitopPsu8600");
            graph.AddArticle(device, SolutionFactory.CreateModule("6EP3437-8MB00-2CY0"));
            var row = new SitopArticleViewModel(graph.GetArticles<Article>(device).Single(), container.Resolve<ITextProvider<string>>());

            Assert.Equal("6EP3437-8MB00-2CY0", row.Mlfb);
            Assert.Equal("SITOP PSU8600 24 V/40 A", row.Description);
        }
    }
}
