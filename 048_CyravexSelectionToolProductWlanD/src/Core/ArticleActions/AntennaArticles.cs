/*
 * Builds the antenna order lines for the two antenna pages of the model. For each page with a
 * chosen antenna article, it yields that article with its amount. If a device is also chosen on
 * the matching device page, it also yields a line for the termination impedances that cover the
 * device's unused antenna connections. A hidden graphics page yields nothing. Each line is a tuple
 * of article number and quantity. An impedance line can carry a null article and a zero quantity
 * when no fitting impedance exists.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.ArticleActions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Business.SelectionTool.Helper;
    using Business.SelectionTool.Specific.WlanDistanceConfigurator;
    using Cyravex.Graph;
    using Helper;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Helper;
    using Talnedor.Base.UserSelection.Engine.Model;
    using ValueObjects;

    /// <summary>
    /// Antennen
    /// </summary>
    internal class AntennaArticles : WlanDistanceArticleActions
    {
        /// <summary>
        /// Source of product properties, the product service and article group lookups used by
        /// every calculation here.
        /// </summary>
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public AntennaArticles(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        /// <summary>
        /// Counts the device connections left free after the antennas are fitted and orders one
        /// impedance per free connection, rounded up to whole packages. Example: a device with 2
        /// connections and 1 antenna with 1 connection leaves a delta of 1; with a package unit of
        /// 1 that orders 1.
        /// </summary>
        private Tuple<string, int> AddTerminationImpediances(
            UserSelectionConfiguratorOptionalString antennaAmountOption,
            string participantMlfb,
            string antennaMlfb)
        {
            // Starts at 1, like the antenna article, so an unset amount
            // counts as one antenna fitted.
            int antennaAmount = 1;

            // Anzahl der Antennen bestimmen, da dann auch die Anzahl der Kabel verdoppelt wird.
            if (antennaAmountOption.HasValue)
            {
                // On a non-numeric amount, TryParse writes 0, so no antenna connections are
                // subtracted and every device connection counts as free.
                int.TryParse(antennaAmountOption.Value, out antennaAmount);
            }

            // With no antenna article, the antenna side contributes 0 connections.
            int antennaConnectionsCountPerAntenna = string.IsNullOrEmpty(antennaMlfb) ? 0 : _wlanDistanceConfiguratorMetaInfos.GetIntPropertyValue(antennaMlfb, "AntennaConnectionsCount");
            int antennaConnectionsCountPerParticipant = _wlanDistanceConfiguratorMetaInfos.GetIntPropertyValue(participantMlfb, "AntennaConnectionsCount");
            var connectionValue = _wlanDistanceConfiguratorMetaInfos.ProductService.GetPropertyValueById(participantMlfb, "AntennaConnectionType");
            // The impedance must fit the device's connector, so the device's connection type is
            // mapped to its counterpart. The group search that follows matches against that
            // counterpart.
            string connectionTypeImpediance = WlanDistanceCalculatorHelper.GetConnectionCounterPart(connectionValue);

            // Anzahl zu bestellender Widerstände bestimmen.
            int antennaAmountDelta = antennaConnectionsCountPerParticipant - (antennaAmount * antennaConnectionsCountPerAntenna);

            // Artikel mit der gleichen Anschlussart suchen.
            string impedanceMlfb = _wlanDistanceConfiguratorMetaInfos.ProductService.GetArticleGroupMembers(
                    "IWLAN_DistanceCalculator",
                    EditionsFilterMode.UserEditions,
                    "TerminationImpediance")
                .FirstOrDefault(mlfb => _wlanDistanceConfiguratorMetaInfos.ProductService.GetPropertyValueById(mlfb, "AntennaConnectionType").AsString() == connectionTypeImpediance);

            // No impedance in the group has the required connection type, so the caller still gets
            // a line, with a null article and quantity 0.
            if (impedanceMlfb == null)
            {
                return new Tuple<string, int>(null, 0);
            }

            // Quantity comes from a ceiling division by the package unit. Example: a delta of 7
            // and a unit of 5 give 7/5 = 1 plus 1 for the remainder, so 2 packages. A delta of 0
            // or less orders none.
            int unit = OrderHelper.GetPackageUnit(_wlanDistanceConfiguratorMetaInfos.ProductService, impedanceMlfb);
            int finalAmount = antennaAmountDelta <= 0
                ? 0
                : (antennaAmountDelta / unit) + ((antennaAmountDelta % unit) == 0 ? 0 : 1);

            return new Tuple<string, int>(impedanceMlfb, finalAmount);
        }
        
        /// <summary>
        /// The amount defaults to 1 when the amount option is unset and becomes 0 when its text
        /// doesn't parse. The article number is taken as is.
        /// </summary>
        private Tuple<string, int> GetAntennaArticle(
            UserSelectionConfiguratorOptionalString mlfbOption,
            UserSelectionConfiguratorOptionalString antennaAmountOption)
        {
            string mlfb = mlfbOption.Value;
            int antennaAmount = 1;

            if (antennaAmountOption.HasValue)
            {
                int.TryParse(antennaAmountOption.Value, out antennaAmount);
            }

            return new Tuple<string, int>(mlfb, antennaAmount);
        }

        /// <summary>
        /// Ermittelt die Antenne der angegebenen Seite.
        /// </summary>
        /// <param name="model">Das Modell.</param>
        /// <returns>Liste der Artikel Informationen zu den Antennen.</returns>
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            // Because this is an iterator, yield break ends the sequence empty rather than
            // returning null.
            if (!model.GetPage("GraphicsPage").Visible)
            {
                yield break;
            }

            // Einfache Sicherheitszelle. Visible ist manchmal false und der Text darüber besagt Auswahl fehlt, aber es sind trotzdem die Ergbenissfelder da.
            UserSelectionConfiguratorOptionalString deviceMlfbOption1 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage1");
            // Page 1 pairs DevicePage1 with AntennaPage1; the same amount option feeds both the
            // antenna line and the impedance count.
            UserSelectionConfiguratorOptionalString mlfbOption1 = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, "AntennaPage1");
            UserSelectionConfiguratorOptionalString antennaAmountOption1 = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage1");
            if (mlfbOption1.HasValue)
            {
                // Artkel für die 1. Antenne (StandardOrder).
                yield return GetAntennaArticle(mlfbOption1, antennaAmountOption1);
                // Impedances depend on the device's connection count, so they are only computed
                // when a device is selected.
                if (deviceMlfbOption1.HasValue)
                {
                    yield return this.AddTerminationImpediances(antennaAmountOption1, deviceMlfbOption1.Value, mlfbOption1.Value);
                }
            }

            // Artikel für die 2. Antenne (StandardOrder).
            UserSelectionConfiguratorOptionalString deviceMlfbOption2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage2");
            // Page 2 is handled independently with DevicePage2 and AntennaPage2, so one page being
            // empty doesn't suppress the other.
            UserSelectionConfiguratorOptionalString mlfbOption2 = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, "AntennaPage2");
            UserSelectionConfiguratorOptionalString antennaAmountOption2 = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage2");
            if (mlfbOption2.HasValue)
            {
                yield return GetAntennaArticle(mlfbOption2, antennaAmountOption2);
                if (deviceMlfbOption2.HasValue)
                {
                    yield return this.AddTerminationImpediances(antennaAmountOption2, deviceMlfbOption2.Value, mlfbOption2.Value);
                }
            }
        }
    }
}
