using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;
using Structure = Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper.WlanDistanceStructureHelper;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Tests
{
    /// <summary>
    /// The WLAN distance calculator on the shipped data, in the program's container: offered for an
    /// IWLAN_DistanceCalculator device, a German 802.11n stretch offers the data rates of the 802.11n
    /// table, the chosen cable's attenuation lowers the EIRP, and the two access points, the antenna,
    /// its terminating resistor and the cable are saved onto the device.
    /// </summary>
    public class WlanDistanceDataTests
    {
        [Fact]
        public void An80211nStretchWithACable_PutsItsArticlesOnTheDevice()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Station"), "Wlan_1", "IWLAN_DistanceCalculator");
            Assert.Contains("WlanDistanceCalculator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var metaInfos = new WlanDistanceConfiguratorMetaInfos(graph, products, container.Resolve<ILocaleAppComponent>(), container.Resolve<ILogger>(), null, null);
            var factory = new WlanDistanceCalculatorFactory(metaInfos);
            // The core as the module's CreateCore builds it: each choice runs the triggered actions and saves onto the device
            // (through the user selection service the device factories use; the program's one runs a business command, which loads WPF).
            var userSelection = new FactoryUserSelectionService(products, graph, device);
            var core = new UserSelectionConfiguratorCore(UserSelectionPersistenceManager.CreateManagerWithPersistence(container.Resolve<ILogger>(), device, userSelection), container.Resolve<IChangeTrackingService>(),
                factory, factory, container.Resolve<ITextAppComponent>(), container.Resolve<ICommercialService>(), null, container.Resolve<ILocaleAppComponent>(), null, userSelection);
            var model = core.Model;
            Structure.GetCountryOption(model).Value = "Germany";
            Structure.GetIeeeStandardOption(model).Value = "802.11ng";
            Structure.GetWlanChannelOption(model).Value = "1";
            Structure.GetProfiNetOption(model).Value = ProfinetPair.ProfinetDcf.TextId;
            Structure.GetChannelWidthOption(model).Value = "WlanDistanceCalculator.Settings.ChannelWidth.20MHz";
            Structure.GetGuardIntervallOption(model).Value = GuardIntervalPair.GuardInterval800Nm.TextId;
            Structure.GetDeviceMlfbOption(model, "DevicePage1").Value = "6GK5774-1FX00-0AA0";
            Structure.GetDeviceMlfbOption(model, "DevicePage2").Value = "6GK5788-1FC00-0AA0";
            Structure.GetAntennaMlfbOption(model, "AntennaPage1").Value = "6GK5795-6MP00-0AA3";
            Structure.GetCableOption(model, "AntennaPage1", "CableAccessPointToAntenna").Value = "2";
            Structure.GetTransmitPowerAttenuationOption(model, "DevicePage1").Value = "20";
            var dataRate = Structure.GetDataRateOption(model);
            Assert.Equal(new[] { "6,5", "19,5", "65" }, dataRate.AvailableValues);
            dataRate.Value = "19,5";

            // 18 dBm of the 802.11n table, 3 dBi antenna gain, 1.2 dB of the 2 m cable: within the channel's 20 dBm of the country list.
            var eirp = WlanDistanceConfigurationHelper.CalculateEirp(model, products, new CableHelper(metaInfos), "DevicePage1");
            Assert.Equal(18 + 3 - 1.2, eirp, 10);
            Assert.Equal(ErrorStatus.Ok, WlanDistanceConfigurationHelper.CalculateEirpErrorStatus(model, eirp, "DevicePage1", products));
            Assert.Equal(new[] { "6GK5774-1FX00-0AA0", "6GK5788-1FC00-0AA0", "6GK5795-6MP00-0AA3", "6GK5795-1TR10-0AA6", "6XV1875-5CH20" },
                graph.GetArticles<Article>(device).Select(article => article.Mlfb));
        }

        [Fact]
        public void AccessPoints_AreOfferedOnlyInACountryWhereTheirRadioLicenceHolds()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var licences = container.Resolve<IProductSpecificService>().GetRadioLicenceDictionary();
            var model = new WlanDistanceCalculatorFactory(new WlanDistanceConfiguratorMetaInfos(null, products, null, null, null, null)).CreateRootGraph();

            // Both access points belong to the licence group of Germany, none to that of France.
            Structure.GetCountryOption(model).Value = "Germany";
            Structure.GetCountryIsoOption(model).Value = "DE";
            Assert.Equal(new[] { "6GK5774-1FX00-0AA0", "6GK5788-1FC00-0AA0" },
                WlanDistanceConfigurationHelper.GetArticles(products, model, null, SelectionModeArticleType.Device, licences).Where(item => item.IsArticle).Select(item => item.Mlfb));
            Structure.GetCountryOption(model).Value = "France";
            Structure.GetCountryIsoOption(model).Value = "FR";
            Assert.Empty(WlanDistanceConfigurationHelper.GetArticles(products, model, null, SelectionModeArticleType.Device, licences).Where(item => item.IsArticle));
        }
    }
}
