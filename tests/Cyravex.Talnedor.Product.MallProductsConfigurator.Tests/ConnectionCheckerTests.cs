using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using WebStandIn;
using Xunit;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Tests
{
    // The mall's server test of the settings (App.config: MallServerTestUrl), answered by the web stand-in.
    public class ConnectionCheckerTests
    {
        [Fact]
        public void TheMallIsReachedWhileItsServerTestAnswers()
        {
            using (var checker = new ConnectionChecker())
            {
                using (new WebStandInServer())
                {
                    Assert.True(checker.Start());
                }
                Assert.False(checker.Start());
            }
        }
    }
}
