/*
 * Turns a C1 DataGrid group row into a list of the Device values of its ListItemViewModel rows. A
 * null value or any other object gives an empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
  public class GoToConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null) return new List<object>();
      C1.WPF.DataGrid.DataGridGroupRow group = value as C1.WPF.DataGrid.DataGridGroupRow;
      if(group == null) return new List<object>();
      // Rows whose DataItem is not a ListItemViewModel are skipped, so a group of three rows with
      // two view models gives two devices.
      return group.Rows.Select(row => row.DataItem).OfType<ListItemViewModel>().Select(item => item.Device).ToList();
    }

    /// <summary>
    /// Hands the value back unchanged.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }
  }
}
