/*
 * Turns a bound number into a Thickness on one side only, chosen by a Dock name in the parameter;
 * a null value or an unparseable parameter gives a zero Thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Cyravex.Windows.Converters
{
    public class TableOfContentsMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return new Thickness();
            }
            Dock dock;
            // Enum.TryParse also accepts numeric text, so a number that names no Dock member
            // parses and then reaches the default case.
            if (!Enum.TryParse(parameter.ToString(), out dock))
            {
                return new Thickness();
            }
            // For parameter "Top" and value 12 the result is Thickness(0, 12, 0, 0).
            double intValue = System.Convert.ToDouble(value);

            switch (dock)
            {
                case Dock.Left:
                    return new Thickness(intValue, 0, 0, 0);
                case Dock.Top:
                    return new Thickness(0, intValue, 0, 0);
                case Dock.Right:
                    return new Thickness(0, 0, intValue, 0);
                case Dock.Bottom:
                    return new Thickness(0, 0, 0, intValue);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
