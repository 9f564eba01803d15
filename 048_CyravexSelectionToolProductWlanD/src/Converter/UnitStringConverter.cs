namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Base.Locale;
    using Base.Services;
    using Globalization;
    using ServiceLocation;

    /// <summary>
    ///     Konvertiert einen int Einheit und StringID dazugehörigen Übersetzungswert . Die Methode erwartet das der Datentyp
    ///     "object" ist.
    ///     Die Methode versucht dann den Wert als Integer zu konvertieren. Hat die Konvertierung geklappt wird der double Wert
    ///     direkt übergeben.
    ///     Ansonsten wird der Wert als StringId übersetzt und die Übersetzung zurückgegeben.
    /// </summary>
    public class UnitStringConverter : IMultiValueConverter
    {
        /// <summary>
        ///     Überprüft und übersetzt die Parameter.
        /// </summary>
        /// <param name="parameters">Die zu übersetzenden Parameter.</param>
        /// <remarks>
        ///     Es wird nur die erste Eingabe überprüft, da alle Parameter im Integer/Double/StringID Format sind.
        /// </remarks>
        private static List<string> CheckAndTranslate(List<string> parameters)
        {
            /*Als erstes prüfen wir ob es sich um einen int oder double handelt, den wir dann direkt zurückgegeben oder
              macht nur wenig Sinn da wir ja das StringID für die Übersetzung brauchen, können wir auch gleich den
              StringID übersetzen wir brauchen ja eh nicht weiter. Daher brauchen wir auch nur den ersten StringID prüfen.*/
            int intValue;
            double doubleValue;
            // Only the first value decides: a number means every value is translated and later
            // formatted, otherwise only the first text is returned.
            if (int.TryParse(parameters[0], out intValue) || double.TryParse(parameters[0], out doubleValue))
            {
                //Bei int- oder double-Eingaben werden alle Parameter übersetzt.
                return parameters.Select(TranslateText).ToList();
            }

            //In diesem Fall müssen wir uns um die Übersetzung kümmern, da es sich bei der Eingabe um ein StringID handelt.
            return new List<string> { TranslateText(parameters[0]) };
        }

        /// <summary>
        ///     Übersetzt einen Wert.
        /// </summary>
        /// <param name="valueToTranslate">Der zu übersetzende Wert.</param>
        /// <returns>Der übersetze Wert.</returns>
        private static string TranslateText(string valueToTranslate)
        {
            // Culture and text service are resolved on every call, so the service locator must be
            // set up before any binding is evaluated.
            CultureInfo currentCulture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
            ILocaleTextService textService = ServiceLocator.Current.GetInstance<ILocaleTextService>();
            //Wert übersetzen.
            if (!string.IsNullOrEmpty(valueToTranslate))
            {
                return textService.GetText(valueToTranslate, currentCulture);
            }

            // Null or empty values become an empty string, so they never reach the text service.
            return string.Empty;
        }

        /// <summary>
        /// Converts values.
        /// </summary>
        /// <returns>
        /// A converted values.If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="values">The values produced by the binding source.</param>
        /// <param name="targetType">The type of the binding targets property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string format = parameter as string;

            // Values come in pairs, and a format string is needed to combine them; otherwise an
            // empty string is shown.
            if ((values.Length % 2) != 0 || format == null)
            {
                // nur wenn paarweise Werte vorhanden sind und ein Format "string" angegeben ist, wird konvertiert.
                return string.Empty;
            }

            // wandeln in eine String Liste.
            var toStringList = values.Select(value => value?.ToString() ?? string.Empty).ToList();

            var stringParams = new List<string>();

            // Paarweise durchlaufen.
            for (int i = 0; i < toStringList.Count; i += 2)
            {
                // Only the second item of each pair is used; e.g. values a,b,c,d give b and d.
                string stringToTranslate = toStringList[i + 1];

                // Nach dem StringID kommt der Wert den wir übersetzen wollen.
                stringParams.Add(stringToTranslate);
            }

            // Prüfen und Übersetzen.
            var translatedResult = CheckAndTranslate(stringParams);
            var resultCount = translatedResult.Count();
            // A single result is returned as it is, without the format being applied.
            if (resultCount == 1)
            {
                return translatedResult[0];
            }

            var objs = translatedResult.OfType<object>().ToArray();
            // The format needs as many placeholders as there are pairs; more placeholders than
            // values throw a FormatException.
            return string.Format(format, objs);
        }

        /// <summary>
        /// Converts value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetTypes">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
