/*
 * Converts primitive values to and from strings, mostly under the application culture that the
 * locale component reports at each call. The parse helpers return 0, 0.0 or null for text that
 * fails their check, while StringToBool throws on unrecognized text.
 */
using System;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Globalization
{
    public static class InvariantCultureConverter
    {
        private const string BaseFormatStringWithBrakets = "({0} {1})";
        private const string BaseFormatString = "{0} {1}";

        /// <summary>
        /// Resolved once when the class initializes, so ILocaleAppComponent must be registered in
        /// the service locator before any member here is first used.
        /// </summary>
        private static readonly ILocaleAppComponent LocaleAppComponent =
            ServiceLocator.Current.GetInstance<ILocaleAppComponent>();

        public static string BoolToString(bool value)
        {
            return value.ToString();
        }

        /// <summary>
        ///     Creates the string with2 decimal places.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="setBrakets">if set to <c>true</c> [set brakets].</param>
        /// <returns>The formatted string.</returns>
        public static string CreateStringWith2DecimalPlaces(double value, string unit, bool setBrakets)
        {
            // Example: 3.14159 with unit "mm" and brackets gives "(3,14 mm)" under a decimal-comma
            // culture. Math.Round rounds midpoints to even, so 0.125 becomes 0.12.
            var formatstring = setBrakets ? BaseFormatStringWithBrakets : BaseFormatString;
            var formatedValue = DoubleToString(Math.Round(value, 2));

            return string.Format(formatstring, formatedValue, unit);
        }

        public static string DoubleToString(double value)
        {
            return value.ToString(LocaleAppComponent.CurrentCulture);
        }

        public static string IntToString(int value)
        {
            return value.ToString(LocaleAppComponent.CurrentCulture);
        }

        public static string NullableIntToString(int? value)
        {
            // The parameterless ToString applies the thread's current culture, and null gives an
            // empty string.
            return value?.ToString() ?? string.Empty;
        }

        public static string ObjectToString(object value)
        {
            return Convert.ToString(value, LocaleAppComponent.CurrentCulture);
        }

        public static bool StringToBool(string value)
        {
            // bool.Parse accepts "true" or "false" in any case and throws FormatException for text
            // such as "1".
            return !string.IsNullOrEmpty(value) && bool.Parse(value);
        }

        public static double StringToDouble(string value)
        {
            // The check and the conversion below both use the application culture.
            if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, LocaleAppComponent.CurrentCulture, out double result))
            {
                // Null or unparseable text such as "abc" gives 0.0; under a decimal-comma culture
                // "1.234,5" gives 1234.5.
                return 0.0;
            }

            return Convert.ToDouble(value, LocaleAppComponent.CurrentCulture);
        }

        public static int StringToInt(string value)
        {
            int result;

            // This check uses the thread's current culture; null, non-numeric or out-of-range text
            // such as "99999999999" gives 0.
            if (!int.TryParse(value, out result))
            {
                return 0;
            }

            return Convert.ToInt32(value, LocaleAppComponent.CurrentCulture);
        }

        public static int? StringToNullableInt(string value)
        {
            int result;

            // Failure gives null, unlike StringToInt, so "0" stays distinguishable from bad text.
            if (!int.TryParse(value, out result))
            {
                return null;
            }

            return Convert.ToInt32(value, LocaleAppComponent.CurrentCulture);
        }
    }
}
