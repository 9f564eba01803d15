/*
 * Multiplies a brush's opacity by a numeric factor for a multi-binding and returns a frozen copy,
 * falling back to a transparent brush when inputs are missing or the factor cannot be converted.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Cyravex.Windows.Converters.Brush
{
	public class BrushOpacityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length != 2)
			{
				return Brushes.Transparent;
			}

			var brush = values[0] as System.Windows.Media.Brush;
			if (brush == null)
			{
				return Brushes.Transparent;
			}

			var opacityMultiplier = values[1];
			if (opacityMultiplier == null)
			{
				return Brushes.Transparent;
			}

			try
			{
				// Strings are parsed with invariant culture, so "0.5" gives 0.5, and a brush at
				// opacity 0.8 then yields 0.4.
				var converted = System.Convert.ToDouble(opacityMultiplier, CultureInfo.InvariantCulture);
				// Cloning leaves the source brush unchanged, and freezing makes the copy
				// read-only.
				var transparentBrush = brush.Clone();
				transparentBrush.Opacity = brush.Opacity * converted;
				transparentBrush.Freeze();

				return transparentBrush;
			}
			catch (FormatException)
			{
				return Brushes.Transparent;
			}
			catch (InvalidCastException)
			{
				return Brushes.Transparent;
			}
			catch (OverflowException)
			{
				return Brushes.Transparent;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
