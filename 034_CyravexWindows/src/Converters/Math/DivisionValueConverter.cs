/*
 * Divides the first positive bound value by each later positive value in turn, returning 0 when no
 * usable value remains.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.Math
{
    public class DivisionValueConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var doubles = new List<double>();
            foreach (var value in values)
            {
                if (value is double)
                {
                    doubles.Add((double) value);
                    continue;
                }

                // Values that are not already doubles are read through their invariant-culture
                // text, so ints and numeric strings count while unparseable values are dropped.
                double doubleValue;
                if (!double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any,
                                     CultureInfo.InvariantCulture, out doubleValue))
                {
                    continue;
                }
                doubles.Add(doubleValue);
            }
            if (!doubles.Any())
            {
                return 0d;
            }
            // Zero and negative values are removed, which also keeps a zero from producing an
            // infinite result; for inputs 10, "4" and 0 the list becomes 10 and 4, giving 2.5.
            doubles = doubles.Where(item => item > 0).ToList();
            if (!doubles.Any())
            {
                return 0d;
            }
            double returnValue = doubles.First();
            for (int i = 1; i < doubles.Count; i++)
            {
                returnValue /= doubles[i];
            }
            return returnValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
