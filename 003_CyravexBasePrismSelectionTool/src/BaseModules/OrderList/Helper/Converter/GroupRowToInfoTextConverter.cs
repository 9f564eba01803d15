/*
 * Turns a grid group row into the localized description of the article container that its items
 * share. Child rows are narrowed to list item view models, then to their order items, then to
 * distinct non-null containers. Text is looked up only when exactly one container remains, using
 * services taken from the service locator. Any other input yields null, and ConvertBack hands its
 * value back unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using C1.WPF.DataGrid;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;
using Cyravex.Base.Services;
using Cyravex.ServiceLocation;
using Cyravex.Globalization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
    /// <summary>
    /// Converts a group row into the localized description of its single ArticleContainer.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    internal class GroupRowToInfoTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            DataGridGroupRow row = value as DataGridGroupRow;
            if (row == null)
            {
                return null;
            }

            var containers = row.Rows
                .Select(childRow => childRow.DataItem)
                .OfType<ListItemViewModel>()
                .Select(item => item.OrderItem)
                .Where(item => item != null)
                .Select(item => item.ArticleContainer)
                .Where(item => null != item)
                .Distinct()
                .ToList();

            // No containers, or items spread over different containers, give no text; e.g. rows
            // pointing at containers A, A and B leave two distinct entries and return null.
            if (containers.Count != 1)
            {
                return null;
            }

            string descriptionLtKey = containers.First().ContainerType + ".Description";
            var sl = ServiceLocator.Current;
            // The culture comes from the application's locale component, not from the culture the
            // binding passes in.
            var appCulture = sl.GetInstance<ILocaleAppComponent>().CurrentCulture;
            return sl.GetInstance<ILocaleTextService>().GetText(descriptionLtKey, appCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
