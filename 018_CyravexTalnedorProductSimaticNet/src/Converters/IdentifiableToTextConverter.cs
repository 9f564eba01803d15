/*
 * Turns an identifier string into display text by looking it up in the solution graph, first as an
 * article and then as a device. The services are fetched from the service locator on each call, so
 * a configured locator is needed whenever the binding updates.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Converters
{
  public class IdentifiableToTextConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var identifiableId = value as string;
      if (string.IsNullOrEmpty(identifiableId)) return string.Empty;

      var currentCulture = global::Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
      var productService = global::Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<IProductService>();
      var solutionGraph = global::Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ISolutionGraph>();
      var article = solutionGraph.GetIdentifiable<Article>(identifiableId);
      // Articles win over devices. An article shows its localized id text with its Mlfb in
      // parentheses, in the form "name (Mlfb)".
      if (article != null)
      {
        var name = ((global::Cyravex.Business.Services.IBaseProductService) productService).GetIdText(article.Mlfb, currentCulture, false);
        return $"{name} ({article.Mlfb})";
      }

      var device = solutionGraph.GetIdentifiable<Device>(identifiableId);
      // An id that matches neither an article nor a device shows as an empty string, just like
      // null or empty input.
      if (device == null) return string.Empty;

      return $"{device.Name}";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
