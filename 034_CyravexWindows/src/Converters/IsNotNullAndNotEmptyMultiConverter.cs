/*
 * Yields true only when at least one value is bound and every bound value counts as filled. A
 * value is filled when it is not null, is not an empty sequence (strings are sequences of
 * characters) and is not a double within double.Epsilon of zero. Convert stops at the first value
 * that fails, and ConvertBack is unsupported.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Windows.Converters
{
    public class IsNotNullAndNotEmptyMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns false for missing or empty content; any type not matched below, such as an int
        /// of 0, counts as filled.
        /// </summary>
        private static bool CheckSingleValue(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is IEnumerable)
            {
                return (value as IEnumerable).Cast<object>().Any();
            }
            if (value.GetType().GetElementType() == typeof (string))
            {
                return !string.IsNullOrEmpty(value.ToString());
            }
            if (value is double && System.Math.Abs((double) value) < double.Epsilon)
            {
                return false;
            }
            if (value is double? && System.Math.Abs((double) value) < double.Epsilon)
            {
                return false;
            }
            return true;
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty or null values array counts as not filled rather than vacuously true.
            if (values == null || !values.Any())
            {
                return false;
            }
            foreach (object value in values)
            {
                if (!CheckSingleValue(value))
                {
                    return false;
                }
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
