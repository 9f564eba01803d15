/*
 * Builds the text shown for a WLAN channel from three bound values: the channel, the country and
 * the IEEE standard. A numeric channel is turned into a frequency through IProductService and
 * paired with the translated MHz symbol. The parameter string then formats the channel together
 * with that frequency text. A non-numeric channel is taken as a text key and only translated.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Globalization;
using Cyravex.ServiceLocation;
using Cyravex.Units;

#endregion

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Converter
{
    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    ///   Converter der für die Wlan-Kanal-bzw- Frequenzanzeige verantwortlich ist
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public class WlanChannelStringConverter : IMultiValueConverter
    {
        #region Private Methods

        /// <summary>
        /// With no channel the result is empty. Without a country or a standard there is no
        /// frequency lookup, and the bare channel text comes back.
        /// </summary>
        private static string ConvertByType(string id, string country, string iEeeStandard)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(country) || string.IsNullOrEmpty(iEeeStandard))
            {
                return id;
            }

            // The frequency is joined with a space to the translated unit symbol. If the service
            // returned 2412, the result would be "2412 " followed by the translated MHz text.
            int frequency = ServiceLocator.Current
                                          .GetInstance<IProductService>()
                                          .GetFrequencyOfChannel(country, iEeeStandard, InvariantCultureConverter.StringToInt(id));

            string unitText =  TranslateText(Unit.MegaHertz.Symbol);

            return frequency + " " + unitText;
        }

        /// <summary>
        /// Translates with the application's current culture from the ServiceLocator, not with the
        /// culture argument.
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
            // Exactly three values and a string parameter are required. Anything else gives an
            // empty string.
            if (stringFormat == null || values.Length != 3)
            {
                return string.Empty;
            }

            // The coalesce also covers a ToString override that returns null, so id is never null
            // after this line.
            string id = (values[0] != null ? values[0].ToString() : string.Empty) ?? string.Empty;

            int dummy;
            // The parse only decides the branch, and the parsed number is discarded. A text such
            // as a placeholder key is translated and returned without the format.
            if (!string.IsNullOrEmpty(id) && !int.TryParse(id, out dummy))
            {
                return TranslateText(id);
            }

            // A country or standard that is not a string becomes null here, so ConvertByType
            // returns the channel unchanged.
            string country = values[1] as string;
            string iEeeStandard = values[2] as string;

            string result = ConvertByType(id, country, iEeeStandard);

            // Placeholder {0} receives the raw channel and {1} the frequency text. With "{0}
            // ({1})" and channel 6 the output is "6 (" followed by the frequency text and ")".
            string format = string.Format(stringFormat, id, result);
            return format;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
