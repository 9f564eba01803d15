/*
 * Turns the bound values of a WPF multi-binding into one IEEE standard label, with a frequency
 * band appended when one is known. Convert reads the standard from the second bound value and
 * translates it through the locale text service. It then asks CsvHelper for the band that belongs
 * to that standard and translates that too. The parameter string acts as a composite format over
 * both texts. A lone standard is returned as is.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Globalization;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.ServiceLocation;

#endregion

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Converter
{
    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    ///   Converter der für die IEEE-Standard-Anzeige verantwortlich ist.
    ///   Dual-Bänder haben im Gegensatz zu Single-Bänder 2 Frequenzen.
    ///   Wenn es ein Dual-Band ist, dann den zweiten Teil als RTF kommagetrennt einsetzen (Siehe Result_IeeeStandard)
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public class IeeeStringConverter : IMultiValueConverter
    {
        #region Private Methods

        /// <summary>
        /// The culture and the text service are fetched from the ServiceLocator on every call. The
        /// text is always translated for the application's current culture, not for the culture
        /// passed to Convert.
        /// </summary>
        private static string TranslateText(string valueToTranslate)
        {
            CultureInfo currentCulture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
            ILocaleTextService localeTextService = ServiceLocator.Current.GetInstance<ILocaleTextService>();
            return localeTextService.GetText(valueToTranslate, currentCulture);
        }

        #endregion

        #region Public Methods

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string stringFormat = parameter as string;
            // An odd number of values, or a parameter that is not a string, gives an empty label.
            // An even count such as 2 gets through.
            if (values.Length % 2 != 0 || stringFormat == null)
            {
                return string.Empty;
            }

            // Null values become empty strings here, so the emptiness check below also catches a
            // null standard. The first value is never read.
            List<string> inputStrings = values.Select(value => value == null ? string.Empty : value.ToString()).ToList();

            List<string> result = new List<string>();

            string ieeeStandard = inputStrings[1];
            if (string.IsNullOrEmpty(ieeeStandard))
            {
                return string.Empty;
            }
            result.Add(TranslateText(ieeeStandard));

            // The band is optional. When the lookup gives null or empty, the result keeps only the
            // translated standard, and that is returned without using the format.
            string frequencyBand = CsvHelper.GetFrequencyBandByIeeeStandard(ieeeStandard);
            if (!string.IsNullOrEmpty(frequencyBand))
            {
                result.Add(TranslateText(frequencyBand));
            }

            if (result.Count() == 1)
            {
                return result[0];
            }

            // The two texts fill placeholders {0} and {1}. With the format "{0} ({1})", standard S
            // and band B give "S (B)".
            object[] formatValues = result.OfType<object>().ToArray();
            string format = string.Format(stringFormat, formatValues);
            return format;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
