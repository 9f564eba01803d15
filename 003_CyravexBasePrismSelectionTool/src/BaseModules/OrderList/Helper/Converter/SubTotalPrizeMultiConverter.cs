using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using C1.WPF.DataGrid;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
    /// <summary>
    /// Calculates the sub total prize information for group rows.
    /// </summary>
    /// <seealso cref="IMultiValueConverter" />
    internal class SubTotalPrizeMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the group row item count and displayed state to the o.toal prize.
        /// If the prize could not be converted a empty string is returned.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The sub total prize or <see cref="string.Empty"/>.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects values[0] to be the group row and values[1] to be a bool display flag. Fewer
            // than two values throws an index error.
            if (!(values[0] is DataGridGroupRow))
            {
                return string.Empty;
            }

            if (!(values[1] is bool))
            {
                return string.Empty;
            }

            if (!(bool) values[1])
            {
                return string.Empty;
            }

            var containers = (values[0] as DataGridGroupRow).Rows
                .Select(row => row.DataItem)
                .OfType<ListItemViewModel>()
                .Select(item => item.OrderItem)
                .Where(orderItem => null != orderItem)
                .ToList();

            // If any item has articles but no positive price, the subtotal would be incomplete, so
            // nothing is shown.
            if (containers.Any(item => item.AllArticleCount > 0 && item.SumPrize <= 0.0))
            {
                return string.Empty;
            }
            double subTotal = containers.Sum(item => item.SumPrize);
            // Takes the first non-empty currency. Items with other currencies are still added into
            // the same sum.
            var currency = containers.Select(item => item.Currency)
                .FirstOrDefault(item => !string.IsNullOrEmpty(item));

            if (currency == null)
            {
                return string.Empty;
            }

            return CurrencyHelper.GetDisplayedPrize(currency, subTotal);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
