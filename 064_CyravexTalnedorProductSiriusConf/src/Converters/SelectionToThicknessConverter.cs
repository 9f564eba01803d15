/*
 * One-way converter that maps a selected flag to a wider slot border: true gives 6 and false gives
 * 4.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Converters
{
    [ValueConversion(typeof(bool), typeof(int))]
    public class SelectionToThicknessConverter : IValueConverter
    {
        private const int SelectedSlotThickness = 6;
        private const int UnselectedSlotThickness = 4;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so it must be a bool; null or another type throws
            // instead of falling back to the unselected width.
            return ((bool)value) ? SelectedSlotThickness : UnselectedSlotThickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Convert Back is not supported.");
        }
    }
}
