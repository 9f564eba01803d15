/*
 * Turns an ISO-3 currency code into a culture, and from there into a currency symbol or a
 * formatted price text. The code is resolved by scanning the specific cultures for one whose
 * region uses that currency, and the symbol and price methods build on that lookup. The richer
 * price overload adds a per-unit suffix. It builds that suffix from article properties read
 * through IProductService and from texts looked up through a text provider.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Units;

namespace Cyravex.Base.SelectionTool.Globalization
{
    public static class CurrencyHelper
    {
        /// <summary>
        /// These three ids are joined into a unit text key of the form
        /// BaseQuantityUnitId.unit.Single or BaseQuantityUnitId.unit.Multiple, as the second price
        /// overload shows.
        /// </summary>
        private const string SingularQuantityUnitId = "Single";
        private const string PluralQuantityUnitId = "Multiple";
        private const string BaseQuantityUnitId = "CA.AL.BaseQuantityUnit";

        /// <summary>
        ///     Im Normalfall können die CurrencyInfos jedes Produkts aus dem GenPLM geholt werden.
        /// Dieser Weg ist aber keine Lösungsmöglichkeit,
        /// da nicht davon ausgegangen werden kann, dass im GenPLM immer ein Preis geliefert wird.
        /// Deshalb wird hier eine Methode bereitgestellt, die aus einem ISO-3-Wert die entsprechende Währung ermittelt.
        /// </summary>
        public static CultureInfo ConvertToCultureInfo(string commercialCurrency)
        {
            if (string.IsNullOrEmpty(commercialCurrency))
            {
                return null;
            }

            // Builds a RegionInfo for each specific culture and returns the first whose
            // ISOCurrencySymbol equals the code exactly, with case counting. A code used by
            // several regions resolves to whichever culture the enumeration yields first. An
            // unmatched code yields null.
            return
                CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                    .Select(cultureInfo => new
                    {
                        cultureInfo,
                        region = new RegionInfo(cultureInfo.Name)
                    })
                    .Where(c => c.region.ISOCurrencySymbol == commercialCurrency)
                    .Select(c => c.cultureInfo).FirstOrDefault();
        }

        public static string GetCurrencySymbol(string commercialCurrency)
        {
            if (string.IsNullOrEmpty(commercialCurrency))
            {
                return null;
            }

            var cultureInfo = ConvertToCultureInfo(commercialCurrency);

            if (cultureInfo != null)
            {
                return GetCurrencySymbol(cultureInfo);
            }

            return null;
        }

        public static string GetCurrencySymbol(CultureInfo cultureInfo)
        {
            return cultureInfo == null ? null : cultureInfo.NumberFormat.CurrencySymbol;
        } 

        public static string GetDisplayedPrize(string commercialCurrency, double price, bool showZeroValue = false, bool withInvalidCurrency = false)
        {
            var cultureInfo = ConvertToCultureInfo(commercialCurrency);
            if (cultureInfo == null)
            {
                // Without a matching culture the price is formatted with N2 under the current
                // culture, so 12.5 with an unmatched code "ABC" gives "12.50 ABC" under an English
                // culture. This branch runs before the zero check, so zero prices appear here as
                // well. A null or empty code leaves the number followed by a trailing space.
                if (withInvalidCurrency)
                {
                    // If the real currency is not available, we write the string with the received ISO-3 Code.
                    return $"{price:N2} {commercialCurrency}";
                }

                return string.Empty;
            }

            if (Equals(price, 0.0) && !showZeroValue)
            {
                return string.Empty;
            }

            // The C format takes the symbol, decimal separator and symbol placement from the
            // resolved culture, not from the current one.
            return string.Format(cultureInfo, "{0:C}", price);
        }

        public static string GetDisplayedPrize(CommercialData commercialData, IProductService productService, ITextProvider<string> textProvider, bool showZeroValue = false, bool withInvalidCurrency = false)
        {
            var prize = GetDisplayedPrize(commercialData.Currency, commercialData.Price, showZeroValue, withInvalidCurrency);

            var quantityUnit = productService.GetArticlePropertyValue(commercialData.Mlfb, "PriceQuantityUnit").ReplaceNullValue("ST");
            var priceQuantity = productService.GetArticlePropertyValue(commercialData.Mlfb, "PriceQuantity").ReplaceNullValue(1).AsInt();
            
            // Example: unit "ST" with price quantity 5 gives the key
            // "CA.AL.BaseQuantityUnit.ST.Multiple". Any quantity other than 1 selects Multiple.
            var unitKey = string.Format("{0}.{1}.{2}", BaseQuantityUnitId, quantityUnit.AsString(), priceQuantity != 1 ? PluralQuantityUnitId : SingularQuantityUnitId);
            var unitText = textProvider.GetText(unitKey);
            // For the "PK" unit, the packaging unit count is appended in parentheses, followed by
            // the Multiple text of "ST".
            if (quantityUnit.AsString() == "PK")
            {
                var packagingUnit = productService.GetArticlePropertyValue(commercialData.Mlfb, "PackagingUnit").ReplaceNullValue(1).AsInt();
                unitText = unitText + $" ({packagingUnit} {textProvider.GetText("CA.AL.BaseQuantityUnit.ST.Multiple")})";
            }

            if (priceQuantity == 1)
            {
                // The doubled braces survive interpolation as a literal {0} placeholder, which
                // string.Format then fills with the unit text. An empty price text still yields "
                // / " plus the unit.
                return string.Format($"{prize} / {{0}}", unitText);
            }

            return string.Format($"{prize} / {{0}} {{1}}", priceQuantity, unitText);
        }
    }
}
