/*
 * Compares a bound value with the converter parameter as integers and returns a ComparisonResult,
 * or NaN when either one's text is not an integer.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.Math
{
	public class IntegerComparisonConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int x;
			// Both sides are read through ToString, so a bound 5 with parameter "3" gives Greater.
			if (!int.TryParse(value.ToString(), out x))
				return ComparisonResult.NaN;

			int y;
			if (!int.TryParse(parameter.ToString(), out y))
				return ComparisonResult.NaN;

			if (x > y)
				return ComparisonResult.Greater;

			if (x < y)
				return ComparisonResult.Smaller;

			if (x == y)
				return ComparisonResult.Equal;

			throw new Exception($"int-Comparison failed ({x} | {y})");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
