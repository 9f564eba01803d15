/*
 * Compares the bound value with the converter parameter, both read as doubles from their text. It
 * returns a ComparisonResult of Greater, Smaller or Equal, or NaN when either text does not parse.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.Math
{
    public class DoubleComparisonConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double valueValueDouble;
            // double.TryParse without a culture argument reads the text with the current culture.
            if (!double.TryParse(value.ToString(), out valueValueDouble))
            {
                return ComparisonResult.NaN;
            }
            double parameterValueDouble;
            if (!double.TryParse(parameter.ToString(), out parameterValueDouble))
            {
                return ComparisonResult.NaN;
            }
            if (valueValueDouble > parameterValueDouble)
            {
                return ComparisonResult.Greater;
            }
            if (valueValueDouble < parameterValueDouble)
            {
                return ComparisonResult.Smaller;
            }
            // Reaching here means neither comparison held; the epsilon test then confirms
            // equality, and a pair such as a parsed NaN fails all three tests and ends in the
            // exception.
            if (System.Math.Abs(valueValueDouble - parameterValueDouble) < double.Epsilon)
            {
                return ComparisonResult.Equal;
            }
            throw new Exception(string.Format("Double-Comparison failed ({0} | {1})", valueValueDouble,
                                              parameterValueDouble));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
