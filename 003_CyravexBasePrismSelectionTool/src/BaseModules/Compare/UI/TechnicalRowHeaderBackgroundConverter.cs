using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI
{
    /// <summary>
    /// Colours technical row header cells: darker grey for header-type rows, lighter grey for
    /// others, transparent for other cells.
    /// </summary>
    class TechnicalRowHeaderBackgroundConverter:IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Konvertiert einen Wert.
        /// </summary>
        /// <returns>
        /// Ein konvertierter Wert. Wenn die Methode <see langword="null" /> zurückgibt, wird der gültige NULL-Wert verwendet.
        /// </returns>
        /// <param name="value">Der von der Bindungsquelle erzeugte Wert.</param>
        /// <param name="targetType">Der Typ der Bindungsziel-Eigenschaft.</param>
        /// <param name="parameter">Der zu verwendende Konverterparameter.</param>
        /// <param name="culture">Die im Konverter zu verwendende Kultur.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cell = value as DataGridCell;
            if (cell == null) return null;
            var data = cell.DataContext as DataRowView;
            if (data == null) return null;
            // The sort member path is used as the DataRowView column name, so a column's
            // SortMemberPath must match its data column name.
            var colName = cell.Column.SortMemberPath;
            var row = data[colName] as TechnicalCompareRowHeader;
            if (row == null)
            {
                // Cells that do not hold a row header get a transparent background, so the grid
                // style shows through.
                return System.Windows.Media.Brushes.Transparent;
            }
            if (row.IsHeaderType)
            {
                // A new brush is parsed on each call; the returned value is a Brush boxed as
                // object.
                return new BrushConverter().ConvertFrom("#FFA3A3A3");
            }

            return new BrushConverter().ConvertFrom("#FFCCCCCC");
        }

        /// <summary>
        /// Konvertiert einen Wert.
        /// </summary>
        /// <returns>
        /// Ein konvertierter Wert. Wenn die Methode <see langword="null" /> zurückgibt, wird der gültige NULL-Wert verwendet.
        /// </returns>
        /// <param name="value">Der von der Bindungsquelle erzeugte Wert.</param>
        /// <param name="targetType">Der Typ, in den konvertiert werden soll.</param>
        /// <param name="parameter">Der zu verwendende Konverterparameter.</param>
        /// <param name="culture">Die im Konverter zu verwendende Kultur.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; the binding must not write back.
            throw new NotSupportedException();
        }
        #endregion
    }
}
