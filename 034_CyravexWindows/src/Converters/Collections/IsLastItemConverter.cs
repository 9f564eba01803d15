/*
 * Tells whether a bound item container is the last one in its owning ItemsControl by comparing its
 * generator index with the item count minus one.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Cyravex.Windows.Converters.Collections
{
	public class IsLastItemConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var element = value as DependencyObject;
			if (element == null)
			{
				return false;
			}

			try
			{
				var itemsControl = ItemsControl.ItemsControlFromItemContainer(element);
				var index = itemsControl?.ItemContainerGenerator.IndexFromContainer(element);

				// With three items, a container at index 2 gives 3 - 1 == 2, so the result is
				// true.
				return (itemsControl?.Items.Count - 1) == index;
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception);
				return false;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
