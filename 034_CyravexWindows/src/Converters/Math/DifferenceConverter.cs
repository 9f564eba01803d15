/*
 * Subtracts every later bound value from the first and clamps the result at zero; values that are
 * neither doubles nor parseable strings count as zero.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.Math
{
	public class DifferenceConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || !values.Any())
				return 0d;

			var result = ConvertStringinDouble(values.First());
			for (var i = 1; i < values.Length; i++)
			{
				var converted = ConvertStringinDouble(values[i]);
				result -= converted;
			}

			// For example, 10.0, 3.0 and "4" give 3, while 3.0 and 10.0 give -7, which is returned
			// as 0.
			return result < 0 ? 0 : result;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private double ConvertStringinDouble(object number)
		{
			if (number is string)
			{
				double parsed;
				// Invariant culture allows thousands separators, so "1,234.5" parses as 1234.5.
				return double.TryParse(number.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
			}
			return number is double ? System.Convert.ToDouble(number) : 0;
		}
	}
}
