/*
 * One-way WPF converter that turns an identifier string into display text. An article found in the
 * solution graph becomes its localized name followed by its Mlfb in parentheses. Otherwise a
 * matching device becomes its name, and anything else becomes an empty string. Locale, product and
 * graph services are fetched from the service locator on each call.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Converters
{
    public class IdentifiableToTextConverter : IValueConverter
    {
        #region interface methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (null == value)
            {
                return string.Empty;
            }

            // Non-string values become null here and so also yield an empty string.
            var valueString = value as string;

            if (string.IsNullOrEmpty(valueString))
            {
                return string.Empty;
            }

            CultureInfo currentCulture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
            ISolutionGraph solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();

            // Articles are tried before devices, so an identifier matching both is shown as an
            // article. Example: name "Power supply" and Mlfb "X1" give "Power supply (X1)".
            Article article = solutionGraph.GetIdentifiable<Article>(valueString);

            if (null != article)
            {
                string articleName = productService.GetIdText(article.Mlfb, currentCulture);

                return string.Format("{0} ({1})", articleName, article.Mlfb);
            }
            Device device = solutionGraph.GetIdentifiable<Device>(valueString);

            if (null == device)
            {
                return string.Empty;
            }

            return string.Format("{0}", device.Name);
        }

        /// <summary>
        /// Bindings must be one-way, because converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
