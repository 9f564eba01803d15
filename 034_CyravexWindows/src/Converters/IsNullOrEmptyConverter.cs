/*
 * Returns true when a bound value is null, is an empty sequence (an empty string included, as
 * strings enumerate their characters) or is a double whose magnitude is below double.Epsilon, and
 * false otherwise. Both methods are virtual so a derived converter can map the result to another
 * type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Windows.Converters
{
    public class IsNullOrEmptyConverter : IValueConverter
    {
        #region IValueConverter Members

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return true;
            }
            if (value is IEnumerable)
            {
                // Cast and Any stop after the first element, so a long sequence is never walked in
                // full.
                return !(value as IEnumerable).Cast<object>().Any();
            }
            if (value.GetType().GetElementType() == typeof (string))
            {
                return string.IsNullOrEmpty(value.ToString());
            }
            if (value is double && System.Math.Abs((double) value) < double.Epsilon)
            {
                return true;
            }
            if (value is double? && System.Math.Abs((double) value) < double.Epsilon)
            {
                return true;
            }
            return false;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
