/*
 * Formats the summed prize of all order items in a grid group row as a currency string for
 * display. Child rows are narrowed to list item view models; a value that is not a group row gives
 * "n.def".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using C1.WPF.DataGrid;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;
using Cyravex.Base.SelectionTool.Globalization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
    /// <summary>
    ///     Provides the a value converter that sums up all item prizes of a DataGridGroupRow
    /// </summary>
    public class SubTotalPrizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataGridGroupRow row = value as DataGridGroupRow;
            if (row == null)
            {
                return "n.def";
            }

            var listItems = row.Rows.Select(childRow => childRow.DataItem)
                .OfType<ListItemViewModel>()
                .ToList();
            // Items without an order item add 0; e.g. prizes 10.5 and 4.5 plus one item with no
            // order item sum to 15.0.
            double subTotal = listItems.Sum(item => item.OrderItem == null ? 0 : item.OrderItem.SumPrize);
            var itemViewModel = listItems.FirstOrDefault();

            // The currency is taken only from the first item, so an empty group, or a first item
            // without an order item, returns null even when later items have prizes.
            if (itemViewModel == null || itemViewModel.OrderItem == null)
            {
                return null;
            }

            return CurrencyHelper.GetDisplayedPrize(itemViewModel.OrderItem.Currency, subTotal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
