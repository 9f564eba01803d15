using System.Globalization;
using System.Linq;
using System.Net;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.SelectionTool.Platform.Siemens.Mall;
using Cyravex.SelectionTool.Program.Cache;
using Cyravex.TstCloud.Base.ApplicationSettings;
using Microsoft.Practices.Unity;
using WebStandIn;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The mall's server test and product API, answered by the web stand-in on the address of the settings
    /// (App.config: ConnectionCode, ServerTestUrl). The settings are the TST cloud web's (071), as the desktop
    /// program's (054) are not built yet.
    /// </summary>
    public class MallTests
    {
        [Fact]
        public void SignedIn_ThePricesOfTwoOrderNumbersAreReadFromTheMall_TheUnknownOneWithoutPrice()
        {
            Catalogue.Container.RegisterType<ISessionCacheAppComponent, SessionCacheAppComponent>(new ContainerControlledLifetimeManager());
            Catalogue.Container.RegisterType<ICacheAppComponent, CacheAppComponent>(new ContainerControlledLifetimeManager());
            Catalogue.Container.RegisterType<IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());
            const string unknown = "6ES7999-0AA00-0AA0";
            using (new WebStandInServer())
            {
                var mall = new CommercialMallService(null, null, null, "en", null);
                Assert.True(mall.CheckInternetConnection());
                Assert.Empty(mall.GetCommercialDatas(new[] { SmallProject.Cpu, unknown }));

                mall.ConnectWithMall(new CookieContainer(), new CultureInfo("en"), "user");
                // The unknown number is recorded for the statistics once both are cached. The program's statistics
                // service (035) reads WPF screen metrics and cannot be built under Mono, so none is registered: the
                // record fails, and that failure ends the sign-in.
                var datas = mall.GetCommercialDatas(new[] { SmallProject.Cpu, unknown }).ToList();

                Assert.Equal(new[] { SmallProject.Cpu, unknown }, datas.Select(data => data.Mlfb));
                Assert.Equal(new object[] { "CPU 1511-1 PN", 1290.0, "EUR", 1 }, new object[] { datas[0].Description, datas[0].Price, datas[0].Currency, datas[0].PriceQuantity });
                Assert.Equal(0.0, datas[1].Price);
                Assert.Null(datas[1].Currency);
            }
        }

        /// <summary>
        /// A mall address that does not answer leaves the service built and not connected.
        /// </summary>
        [Fact]
        public void AMallAddressThatDoesNotAnswer_LeavesTheServiceNotConnected()
        {
            Catalogue.Container.RegisterType<ICacheAppComponent, CacheAppComponent>(new ContainerControlledLifetimeManager());
            Catalogue.Container.RegisterType<IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());

            var mall = new CommercialMallService("http://127.0.0.1:9", null, null, "en", null);

            Assert.True(mall.IsConnectionBroken());
            Assert.False(mall.IsConnected());
        }
    }
}
