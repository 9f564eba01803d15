using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopConfigurator.Tests
{
    /// <summary>
    /// The SITOP power supplies on the shipped data, in the program's container: the SITOP system and
    /// PSU8600 device types (PowerSupplies family) each offer two articles of the group PowerSupply.
    /// </summary>
    public class SitopDataTests
    {
        [Fact]
        public void SitopSystemAndPsu8600_OfferTheirPowerSupplies()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var offered = new[] { "SitopSystem", "SitopPsu8600" }.Select(type => products.GetArticlesForDeviceType(type).Where(mlfb => products.IsMemberOfArticleGroup(mlfb, "PowerSupply")).OrderBy(mlfb => mlfb).ToArray()).ToArray();
            Assert.Equal(new[] { new[] { "6EP3333-7SB00-0AX0", "6EP3334-7SB00-0AX0" }, new[] { "6EP3436-8MB00-2CY0", "6EP3437-8MB00-2CY0" } }, offered);
            Assert.Equal("PowerSupplies", products.GetDeviceFamily("SitopPsu8600").Name);
        }
    }
}
