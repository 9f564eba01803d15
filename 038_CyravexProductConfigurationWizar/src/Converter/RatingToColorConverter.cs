/*
 * Maps a nullable double rating to a WPF brush: above 0.75 green, above 0.25 gold, otherwise red.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Cyravex.Product.ConfigurationWizardAssistent.Converter
{
    public class RatingToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-double value gives a null rating, and lifted comparisons with null are
            // false, so it ends up red; exactly 0.75 gives gold.
            double? rating = value as double?;
            if (rating > 0.75)
            {
                return Brushes.LawnGreen;
            }
            if (rating > 0.25)
            {
                return Brushes.Gold;
            }
            return Brushes.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
