/*
 * Converts a double into a star-sized WPF GridLength for data binding and back, so a numeric
 * weight can drive a proportional row or column size.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cyravex.Talnedor.Product.IdentConfigurator.UI
{
    internal class DoubleToGridLengthStarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-double input, including null or a boxed int, throws; for example 2.0 becomes 2*.
            if (!(value is double))
            {
                throw new ArgumentException("value must be of type double");
            }
            return new GridLength((double)value, GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            if (!(value is GridLength))
            {
                throw new ArgumentException("value must be of type GridLength");
            }
            var gridLength = (GridLength)value;
            // Pixel or Auto lengths are rejected, so the round trip only ever returns a star
            // weight.
            if (!gridLength.IsStar)
            {
                throw new ArgumentException("GridUnitType must be Star");
            }
            return gridLength.Value;
        }
    }
}
