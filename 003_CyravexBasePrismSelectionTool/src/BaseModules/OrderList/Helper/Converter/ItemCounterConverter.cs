using System;
using System.Linq;
using System.Windows.Data;
using C1.WPF.DataGrid;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
    /// <summary>
    ///     Provides the a value converter that merges the state value of a DataGridGroupRow which indicates the current
    ///     AllArticleCount.
    /// </summary>
    public class ItemCounterConverter : IValueConverter
    {
        /// <summary>
        ///     Converts a the AllArticleCount of a <see cref="DataGridGroupRow" /> into a string like 'ValueOfGroup
        ///     (AllArticleCount)'.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataGridGroupRow row = value as DataGridGroupRow;
            if (row == null)
            {
                // A value that is not a group row gives this placeholder text instead of a count.
                return "n.def";
            }

            // Only ListItemViewModel rows count. Other data items are skipped, so an empty group
            // yields 0.
            var listItems = row.Rows.Select(childRow => childRow.DataItem)
                .OfType<ListItemViewModel>()
                .ToList();

            return listItems.Sum(item => item.AllArticleCount);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
