/*
 * Maps a null source value to NaN for the target and a NaN coming back to null; any other value
 * passes through unchanged in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{

    public class NumericBoxValueConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null ? value : double.NaN;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double ? Double.IsNaN((double)value) ? null : value : value;
        }

    }

}
