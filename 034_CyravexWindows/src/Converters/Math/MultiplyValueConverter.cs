/*
 * Multiplies the positive bound values together, returning 0 when no value is positive or none can
 * be read as a double.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.Math
{
    public class MultiplyValueConverter : IMultiValueConverter
    {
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

                // Values that are not already doubles are turned into invariant-culture text and
                // parsed, so an int or "2.5" is used and anything unparseable is skipped.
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
            // Zero and negative factors are dropped rather than zeroing or flipping the product;
            // inputs 3, "2.5" and 0 give 3 times 2.5, which is 7.5.
            doubles = doubles.Where(item => item > 0).ToList();
            if (!doubles.Any())
            {
                return 0d;
            }
            double returnValue = doubles.First();
            for (int i = 1; i < doubles.Count; i++)
            {
                returnValue *= doubles[i];
            }
            return returnValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
