/*
 * Multi-value converter that reads only the second bound value and shows the sum of
 * AllArticleCount over that group's ListItemViewModel rows in parentheses.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
  internal class ItemsCounterMultiConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Expects at least two values. Anything other than a group row in the second slot yields
      // "n.def".
      if (!(values[1] is C1.WPF.DataGrid.DataGridGroupRow)) return "n.def";
      // For example, counts 2 and 5 give "(7)", and a group with no view models gives "(0)".
      return $"({((values[1] as C1.WPF.DataGrid.DataGridGroupRow).Rows.Select(row => row.DataItem).OfType<ListItemViewModel>().ToList().Sum(item => item.AllArticleCount))})";
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
