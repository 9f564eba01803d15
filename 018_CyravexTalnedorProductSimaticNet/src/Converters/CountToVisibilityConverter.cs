/*
 * Converts an int count or a string sequence to a boolean for binding: true when the int is at
 * least 1 or the sequence has any element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Converters
{
  public class CountToVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is int)
      {
        // Zero and negative counts fall through to false, as do null and values of any other type.
        if ((int) value >= 1) return true;
      }
      else if (value is IEnumerable<string> && (value as IEnumerable<string>).Any())
      {
        return true;
      }

      return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
