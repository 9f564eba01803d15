/*
 * Combines one, two or four bound numbers into a Thickness in the same shorthand order as a XAML
 * margin, and splits a Thickness back into four values for the bindings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cyravex.Windows.Converters
{
    public class MultiMarginConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            double left;
            double top;
            double right;
            double bottom;
            // With one value it applies to all sides. With two, the first is horizontal and the
            // second vertical, so 5 and 10 give left 5, top 10, right 5 and bottom 10. Four values
            // map to left, top, right and bottom, and any other count throws.
            switch (values.Length)
            {
                case 1:
                    left = System.Convert.ToDouble(values[0]);
                    right = left;
                    top = left;
                    bottom = top;
                    break;
                case 2:
                    left = System.Convert.ToDouble(values[0]);
                    right = left;
                    top = System.Convert.ToDouble(values[1]);
                    bottom = top;
                    break;
                case 4:
                    left = System.Convert.ToDouble(values[0]);
                    top = System.Convert.ToDouble(values[1]);
                    right = System.Convert.ToDouble(values[2]);
                    bottom = System.Convert.ToDouble(values[3]);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("values", values.Length,
                                                          string.Format(
                                                              "The margin converter needs 1, 2 or 4 values. (values Length: {0})",
                                                              values.Length));
            }

            return new Thickness(left, top, right, bottom);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            var returnList = new List<object>();
            // A value that is not a Thickness yields an empty array rather than an error.
            if (!(value is Thickness))
            {
                return returnList.ToArray();
            }

            var thickness = (Thickness) value;
            // Always gives four values in left, top, right, bottom order, matching the four-value
            // form of Convert whatever the number of target types.
            returnList.Add(thickness.Left);
            returnList.Add(thickness.Top);
            returnList.Add(thickness.Right);
            returnList.Add(thickness.Bottom);
            return returnList.ToArray();
        }

        #endregion
    }
}
