/*
 * One-way WPF converter that shows a product id followed by its localized text. The text is looked
 * up through the service locator in the current locale culture, and ConvertBack throws
 * NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Cyravex.Business.Services;
using Cyravex.ServiceLocation;
using Cyravex.Base.Locale;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Converters
{
	internal class SubstituteTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var id = value as string;

			// Null or non-string values give null rather than a formatted string.
			if (id == null)
			{
				return null;
			}

			var substituteText = GetProductText(id);

			// An id "ABC" yields "ABC - " followed by the text GetIdText returns for that id.
			return string.Format("{0} - {1}", id, substituteText);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private string GetProductText(string id)
		{
			var serviceLocator = ServiceLocator.Current;

			var currentCulture = serviceLocator.GetInstance<ILocaleAppComponent>().CurrentCulture;

			return serviceLocator.GetInstance<IBaseProductService>().GetIdText(id, currentCulture, false);
		}
	}
}
