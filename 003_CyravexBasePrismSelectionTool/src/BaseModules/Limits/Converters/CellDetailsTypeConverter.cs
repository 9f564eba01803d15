/*
 * Converts a DataGrid cell whose row is a DataRowView holding a CalculationResult into the value
 * one cell binding needs. The converter parameter chooses between the display text, the visibility
 * of a not-completed marker, and the summary flag. If the cell, its row or the result is missing,
 * a default of the matching type is returned, so the binding still gets a usable value. Conversion
 * works one way only.
 */
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Units;
using Cyravex.Windows;
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Limits.Converters
{
    public class CellDetailsTypeConverter : IValueConverter
    {
        #region Constants

        /// <summary>
        /// Options for this converter.
        /// </summary>
        public const string
            Value = "Value",
            Completed = "Completed",
            IsSummary = "IsSummary",
            IsEditable = "IsEditable";

        #endregion

        #region Public methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataGridCell dataGridCell = value as DataGridCell;

            if (dataGridCell == null)
            {
                // The parameter must be non-null, since ToString is called on it in every path.
                return DefaultValue(parameter.ToString());
            }

            DataRowView rowView = dataGridCell.DataContext as DataRowView;

            if (rowView == null)
            {
                return DefaultValue(parameter.ToString());
            }

            // Uses the column's SortMemberPath as the name of the row column that holds the
            // result.
            CalculationResult calcResult = rowView[dataGridCell.Column.SortMemberPath] as CalculationResult;

            if (calcResult == null)
            {
                return DefaultValue(parameter.ToString());
            }

            switch (parameter.ToString())
            {
                case Value:
                    return calcResult.ValueWithUnit.AsLimitsDisplayValue(culture);
                case Completed:
                    // The marker is Visible while the calculation is not completed and Collapsed
                    // once it is.
                    return calcResult.IsCompleted ? Visibility.Collapsed : Visibility.Visible;
                case IsSummary:
                    return calcResult.IsSummary;
                default:
                    // Any parameter other than the three cases above throws here.
                    throw new NotImplementedException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns an empty string for Value, Visible for Completed, false for IsSummary and
        /// IsEditable, and null for anything else.
        /// </summary>
        private static object DefaultValue(string returnType)
        {
            switch (returnType)
            {
                case Value:
                    return string.Empty;
                case Completed:
                    return Visibility.Visible;
                case IsSummary:
                    return false;
                case IsEditable:
                    return false;
                default: 
                    return null;
            }
        }

        #endregion
    }
}
