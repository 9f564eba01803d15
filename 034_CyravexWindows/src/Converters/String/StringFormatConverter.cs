using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.String
{
    /// <summary>
    /// Formats the bound values with the converter parameter as the format string.
    /// </summary>
    public class StringFormatConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var args = parameter != null ? parameter.ToString() : null;

            if (args == null)
            {
                throw new ArgumentException(string.Format("{0} is not set", "parameter"));
            }

            // Nulls and unset values are replaced in place by empty strings, so
            // placeholder indexes stay aligned with the bound values.
            object[] validValues = values.Select(x => x == null || x == DependencyProperty.UnsetValue ? string.Empty : x).ToArray();

            return string.Format(args, validValues);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
