/*
 * Builds the configurator page for a device and checks the text that comes back. Page fills one
 * fixed meta-info object with fixed base, hook and error-hook addresses and a de-DE culture. To
 * that it adds the device type, the kmat and any saved values, then hands everything to
 * MallProductsHelper.GetConfiguratorContent. The single test looks for specific form fields in
 * each page it builds.
 */
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core.ValueObjects;
using Xunit;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Tests
{
    // The page the configurator's browser opens for a device: the shipped template of its type, its placeholders
    // filled from the meta infos (as MallProductsHelper.GetMetaInfos and MallProductsContentViewModel set them).
    public class ConfiguratorContentTests
    {
        /// <summary>
        /// mlfb, savedData and completed go straight into the meta infos' property slots; leaving
        /// them null leaves the matching property unset, as for the first and third pages built
        /// below.
        /// </summary>
        private static string Page(string deviceTypeId, string kmat, object mlfb = null, object savedData = null, object completed = null)
        {
            var metaInfos = new MallProductsBrowserMetaInfos
            {
                CurrentDevice = new Device("D", deviceTypeId), DeviceKmat = kmat, MlfbProperty = mlfb, SavedDataProperty = savedData,
                IsCompletedProperty = completed, BaseUrl = "http://localhost:56973/mall/", HookUrl = "http://localhost:56973/mall/hook",
                ErrorHookUrl = "http://localhost:56973/mall/error"
            };
            // The de-DE culture is why the language and region fields both read de in the
            // assertions below.
            return MallProductsHelper.GetConfiguratorContent(metaInfos, new CultureInfo("de-DE"));
        }

        [Fact]
        public void EachMallDeviceGetsItsPage_WithEveryPlaceholderFilled()
        {
            var sitop = Page(Core.MallProductsConfigurator.SitopSystem, "SITOP");
            Assert.Contains("action=\"http://localhost:56973/mall/\"", sitop);
            Assert.Contains("name=\"kmat\" value=\"SITOP\"", sitop);
            Assert.Contains("name=\"language\" value=\"de\"", sitop);
            Assert.Contains("name=\"region\" value=\"de\"", sitop);
            Assert.Contains("name=\"hookUrl\" value=\"http://localhost:56973/mall/hook\"", sitop);
            Assert.Contains("name=\"errorHookUrl\" value=\"http://localhost:56973/mall/error\"", sitop);

            var savedDrive = Page(Core.MallProductsConfigurator.Drives, "PSM_DTU", "6SL3210-1KE11-8UF2", "UEsDBA==", true);
            Assert.Contains("name=\"kmat\" value=\"PSM_DTU\"", savedDrive);
            Assert.Contains("name=\"savedata\" value=\"UEsDBA==\"", savedDrive);

            var breaker = Page(Core.MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "3VA");
            // Without a saved order number the breaker page still gets an mlfb field, 3VA2
            // followed by #. With one, the dashes are dropped and # is appended, so
            // 3VA2110-5HL32-0AA0 becomes 3VA21105HL320AA0#.
            Assert.Contains("name=\"mlfb\" value=\"3VA2#\"", breaker);
            Assert.Contains("name=\"mlfb\" value=\"3VA21105HL320AA0#\"", Page(Core.MallProductsConfigurator.MoldedCaseCircuitBreakers3Va, "3VA", "3VA2110-5HL32-0AA0"));
            // No brace is left in any of the three pages, so every placeholder in each template
            // was replaced.
            Assert.DoesNotContain("{", sitop + savedDrive + breaker);

            // A device type the mall configurators don't handle gets no page at all: the result is
            // null.
            Assert.Null(Page("S71500", null));
        }
    }
}
