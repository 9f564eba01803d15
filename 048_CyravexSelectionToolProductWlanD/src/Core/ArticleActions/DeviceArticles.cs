/*
 * Yields the device order lines for the two device pages, each with quantity 1. For each device it
 * may add one extra fixed article. This happens when the PROFINET option holds the ProfinetIPcf
 * text id and the device is outside the excluded article group. Which fixed article is added
 * depends on whether the device is an access point. A hidden graphics page yields nothing, and the
 * pages are handled independently, so choosing the same device on both pages gives two lines.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.ArticleActions
{
    using System;
    using System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    ///     Ermittelt die Bestellinformationen zu den WLAN-Geräten.
    /// </summary>
    internal class DeviceArticles : WlanDistanceArticleActions
    {
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public DeviceArticles(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        /// <summary>
        /// Ermittelt die Geräte der angegebenen Seite.
        /// </summary>
        /// <param name="model">Das Modell.</param>
        /// <returns>Liste der Artikel Informationen zu den Geräten.</returns>
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            if (!model.GetPage("GraphicsPage").Visible)
            {
                yield break;
            }

            UserSelectionConfiguratorOptionalString profiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(model);
            // Read once and applied to both pages. An unset option counts as off.
            bool hasProfiNet = profiNetOption.HasValue && profiNetOption.Value == ProfinetPair.ProfinetIPcf.TextId;

            UserSelectionConfiguratorOptionalString mlfbOption1 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage1");
            if (mlfbOption1.HasValue)
            {
                yield return GetDeviceArticle(mlfbOption1);

                // ProfiNetIPcf aktiviert und der Teilnehmer kein SCALANCE W720 -> Fehlenden Widerstand bestimmen.
                if (hasProfiNet && !_wlanDistanceConfiguratorMetaInfos.ProductService.IsMemberOfArticleGroup(mlfbOption1.Value, "SCALANCE_W720"))
                {
                    bool isAccessPoint = WlanDistanceConfigurationHelper.IsAccessPoint(_wlanDistanceConfiguratorMetaInfos.ProductService, mlfbOption1.Value);
                    // One extra article per qualifying device, chosen only by the access-point
                    // test, always with quantity 1.
                    yield return new Tuple<string, int>(isAccessPoint ? "6GK5907-8PA00" : "6GK5907-4PA00", 1);
                }
            }

            // Evaluated even when page 1 had no device, so page 2 can contribute lines on its own.
            UserSelectionConfiguratorOptionalString mlfbOption2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage2");
            if (mlfbOption2.HasValue)
            {
                yield return GetDeviceArticle(mlfbOption2);

                // ProfiNetIPcf aktiviert und der Teilnehmer kein SCALANCE W720 -> Fehlenden Widerstand bestimmen.
                if (hasProfiNet && !_wlanDistanceConfiguratorMetaInfos.ProductService.IsMemberOfArticleGroup(mlfbOption2.Value, "SCALANCE_W720"))
                {
                    bool isAccessPoint = WlanDistanceConfigurationHelper.IsAccessPoint(_wlanDistanceConfiguratorMetaInfos.ProductService, mlfbOption2.Value);
                    yield return new Tuple<string, int>(isAccessPoint ? "6GK5907-8PA00" : "6GK5907-4PA00", 1);
                }
            }
        }

        /// <summary>
        /// Devices are always ordered singly; there is no amount option for them.
        /// </summary>
        private Tuple<string, int> GetDeviceArticle(UserSelectionConfiguratorOptionalString mlfbOption)
        {
            string mlfb = mlfbOption.Value;
            const int amount = 1;

            return new Tuple<string, int>(mlfb, amount);
        }
    }
}
