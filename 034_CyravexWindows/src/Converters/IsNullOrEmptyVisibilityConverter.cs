/*
 * Maps the base emptiness test to a Visibility: empty collapses and filled shows, or the reverse
 * when the parameter is the string Invert.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Cyravex.Windows.Converters
{
    public class IsNullOrEmptyVisibilityConverter : IsNullOrEmptyConverter
    {
        public const string Invert = "Invert";

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool invert = parameter != null && parameter.ToString() == Invert;
            bool boolReturnValue;

            // If the base result does not parse as a bool, the value is treated as filled and
            // shown unless inverted.
            if (!bool.TryParse(base.Convert(value, targetType, parameter, culture).ToString(), out boolReturnValue))
            {
                return invert ? Visibility.Collapsed : Visibility.Visible;
            }
            return boolReturnValue
                       ? (invert ? Visibility.Visible : Visibility.Collapsed)
                       : (invert ? Visibility.Collapsed : Visibility.Visible);
        }
    }
}
