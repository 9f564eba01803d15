/*
 * Converts a bound string key into display text for WPF bindings. It resolves the product service
 * from the service locator on every call, and the converter parameter chooses between article text
 * and a description lookup.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Converters
{
	public class ArticleProductTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var mlfb = value as string;

			// Null, non-string or empty values give an empty string, so the service is never asked
			// for text without a key.
			if (string.IsNullOrEmpty(mlfb))
			{
				return string.Empty;
			}

			return GetArticleTextWithOptionalParameter(ServiceLocator.Current.GetInstance<IProductService>(), mlfb, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private static string GetArticleTextWithOptionalParameter(IProductService productService, string mlfb, object parameter, CultureInfo currentCulture)
		{
			var param = parameter as string;

			if (string.IsNullOrEmpty(param))
			{
				return productService.GetArticleText(mlfb, currentCulture, null);
			}

			if (param == "Description")
			{
				// A value of "A1" becomes the id "A1_Description". Any other non-empty parameter
				// falls through to the plain article text.
				var idText = string.Format("{0}_Description", mlfb);
				return productService.GetIdText(idText, currentCulture, false);
			}
			return productService.GetArticleText(mlfb, currentCulture, null);
		}
	}
}
