/*
 * One-way WPF binding converter that yields an ImageXaml's ImageScaleFactor; any other value, null
 * included, gives 1.0 rather than the 0.5 default, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.ImageGenerator.Model
{
    public class ImageXamlScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var imgXaml = value as ImageXaml;
            if (imgXaml == null)
            {
                return 1.0;
            }
            return imgXaml.ImageScaleFactor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
