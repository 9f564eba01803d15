/*
 * Turns a DataGridGroupRow into a list of its rows' data items in row order; any other value gives
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using C1.WPF.DataGrid;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{

    public class ToDataItemsConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataGridGroupRow groupRow = value as DataGridGroupRow;

            // A new list is built on each call, so later row changes show only when the binding
            // converts again.
            return groupRow != null ?
                groupRow.Rows.Select(row => row.DataItem).ToList() :
                new List<object>();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
