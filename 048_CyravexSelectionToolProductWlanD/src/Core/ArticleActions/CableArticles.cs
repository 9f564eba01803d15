/*
 * Collects the cable and accessory order lines for both antenna pages into one list. When the
 * graphics page is hidden it returns null, not an empty list. The shared CableHelper is pointed at
 * each page with SetDependedOnProperties before its DeviceMlfb, AntennaMlfb, LightningProtection
 * and PanelFeedthrough values are read. This makes those values, and every quantity based on
 * AntennaMlfb, belong to the page being processed. Each of the six cable-segment options that has
 * a value becomes one line. Its article is the candidate cable whose length equals the chosen
 * value, and its quantity is the antenna amount times the antenna's connection count.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.ArticleActions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Base;
    using Business.Services;
    using Cyravex.Graph;
    using Helper;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Helper;
    using Talnedor.Base.UserSelection.Engine.Model;
    using ValueObjects;
    using IBaseProductService = Business.Services.IBaseProductService;

    /// <summary>
    ///     Ermittelt die Bestellinformationen zu den Kabeln.
    /// </summary>
    internal class CableArticles : WlanDistanceArticleActions
    {
        /// <summary>
        /// Per-page state holder, re-pointed once per antenna page inside GetArticles and read by
        /// GetCableArticle.
        /// </summary>
        private readonly CableHelper _cableHelper;
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public CableArticles(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
            _cableHelper = new CableHelper(wlanDistanceConfiguratorMetaInfos);
        }

        /// <summary>
        ///     Ermittelt die Kabel der angegebenen Seite.
        /// </summary>
        /// <param name="model">Das Modell.</param>
        /// <returns>Liste der Artikel zum Kabeln.</returns>
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            if (!model.GetPage("GraphicsPage").Visible)
            {
                // Unlike the iterator-based article actions, this one returns null here instead of
                // an empty sequence.
                return null;
            }
            List<Tuple<string, int>> articles = new List<Tuple<string, int>>();

            // Must run before the DeviceMlfb/AntennaMlfb check below, which reads the helper's
            // page-1 values.
            _cableHelper.SetDependedOnProperties(model, "AntennaPage1");

            // This page-1 amount applies to every cable and accessory line of page 1.
            var antennaAmountOption = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage1");
            var cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage1", "CableAccessPointToAntenna");
            // Cables are ordered only when both a device and an antenna are chosen for the page.
            if (!string.IsNullOrEmpty(_cableHelper.DeviceMlfb) && !string.IsNullOrEmpty(_cableHelper.AntennaMlfb))
            {
                // Unset segments are skipped. A set segment with no matching cable still adds a
                // line with a null article and quantity 0.
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage1", "CableAccessPointToPanelFeedthrough");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage1", "CableAccessPointToLightningProtection");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage1", "CablePanelFeedthroughToAntenna");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage1", "CablePanelFeedthroughToLightningProtection");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage1", "CableLightningProtectionToAntenna");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                // The accessory uses a fixed article number and the same quantity rule as the
                // cables, so 2 antennas with 2 connections each order 4.
                if (_cableHelper.LightningProtection)
                {
                    articles.Add(GetCableArticle("6GK5798-2LP10-2AA6", antennaAmountOption));
                }

                if (_cableHelper.PanelFeedthrough)
                {
                    articles.Add(GetCableArticle("6GK5798-2PP00-2AA6", antennaAmountOption));
                }
            }

            // Re-points the helper at page 2, replacing the page-1 values before they are read
            // again.
            _cableHelper.SetDependedOnProperties(model, "AntennaPage2");
            if (!string.IsNullOrEmpty(_cableHelper.DeviceMlfb) && !string.IsNullOrEmpty(_cableHelper.AntennaMlfb))
            {
                // The amount is re-read from page 2 so that page 2 lines never use page 1's
                // antenna count.
                antennaAmountOption = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage2");
                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage2", "CableAccessPointToAntenna");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage2", "CableAccessPointToPanelFeedthrough");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage2", "CableAccessPointToLightningProtection");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage2", "CablePanelFeedthroughToAntenna");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage2", "CablePanelFeedthroughToLightningProtection");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                cableOption = WlanDistanceStructureHelper.GetCableOption(model, "AntennaPage2", "CableLightningProtectionToAntenna");
                if (cableOption.HasValue)
                {
                    articles.Add(GetCableArticles(cableOption, antennaAmountOption));
                }

                if (_cableHelper.LightningProtection)
                {
                    articles.Add(GetCableArticle("6GK5798-2LP10-2AA6", antennaAmountOption));
                }

                if (_cableHelper.PanelFeedthrough)
                {
                    articles.Add(GetCableArticle("6GK5798-2PP00-2AA6", antennaAmountOption));
                }
            }

            return articles;
        }

        /// <summary>
        /// Quantity is antenna amount times the connection count of the helper's current
        /// AntennaMlfb. Example: 2 antennas with 2 connections give 4. An unset amount counts as 1,
        /// and unparsable text counts as 0.
        /// </summary>
        private Tuple<string, int> GetCableArticle(string mlfb, UserSelectionConfiguratorOptionalString antennaAmountOption)
        {
            int antennaAmount = 1;

            // Anzahl der Antennen bestimmen, da dann auch die Anzahl der Kabel verdoppelt wird.
            if (antennaAmountOption.HasValue)
            {
                int.TryParse(antennaAmountOption.Value, out antennaAmount);
            }

            int antennaConnectionsCount = _wlanDistanceConfiguratorMetaInfos.GetIntPropertyValue(_cableHelper.AntennaMlfb, "AntennaConnectionsCount");

            return new Tuple<string, int>(mlfb, antennaAmount * antennaConnectionsCount);
        }

        /// <summary>
        /// Picks the single candidate whose "Length" property equals the option value. Because the
        /// tolerance is double.Epsilon, this is in effect an exact match. No match yields a null
        /// article, and SingleOrDefault throws if two candidates match.
        /// </summary>
        private Tuple<string, int> GetCableArticleForOption(UserSelectionConfiguratorOptionalString cableOption, UserSelectionConfiguratorOptionalString antennaAmountOption, IEnumerable<string> cableMlfbList)
        {
            string mlfb = cableMlfbList.SingleOrDefault(c =>
            {
                double length = _wlanDistanceConfiguratorMetaInfos.ProductService.GetPropertyValueById(c, "Length").AsDouble();
                // The option text is read with the invariant culture, so its decimal separator is
                // a point whatever the UI culture.
                double cableValueAsDouble = Base.Globalization.InvariantCultureConverter.StringToDouble(cableOption.Value);
                return Math.Abs(length - cableValueAsDouble) < double.Epsilon;
            });

            return GetCableArticle(mlfb, antennaAmountOption);
        }

        private Tuple<string, int> GetCableArticles(
            UserSelectionConfiguratorOptionalString cableOption,
            UserSelectionConfiguratorOptionalString antennaAmountOption)
        {
            // Only the candidate list in Item2 is used here. An empty list gives a null article
            // with quantity 0 without searching for a length.
            var getCableListResult = _cableHelper.GetCableList(cableOption);
            if (!getCableListResult.Item2.Any())
            {
                return new Tuple<string, int>(null, 0);
            }

            Tuple<string, int> articleTuple = GetCableArticleForOption(cableOption, antennaAmountOption, getCableListResult.Item2);
            // No cable with the chosen length was found, so the line is reduced to a null article
            // with quantity 0.
            if (articleTuple?.Item1 == null)
            {
                return new Tuple<string, int>(null, 0);
            }

            return articleTuple;
        }
    }
}
