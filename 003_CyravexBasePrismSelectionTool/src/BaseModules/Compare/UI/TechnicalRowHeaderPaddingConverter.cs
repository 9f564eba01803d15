using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI
{
    /// <summary>
    /// Indents technical row header cells by their structure level, keeping the same top, right and
    /// bottom padding.
    /// </summary>
    class TechnicalRowHeaderPaddingConverter:IValueConverter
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
            var colName = cell.Column.SortMemberPath;
            var row = data[colName] as TechnicalCompareRowHeader;
            // Level 0 and cells that do not hold a row header get a smaller left padding than
            // level 1.
            if (row == null || row.StructureLevel == 0)
            {
                return new Thickness(3, 3, 6, 3);
            }

            // 10 pixels per level, e.g. level 2 gives a left padding of 20 and level 3 gives 30.
            return new Thickness(10*row.StructureLevel, 3, 6, 3);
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
            throw new NotSupportedException();
        }
        #endregion
    }
}
