/*
 * Maps the redundant voltage count of the DC24VoltRedundancy module to a cell in a 2x2 grid. The
 * converter parameter chooses which grid value is returned: row, column or column span.
 */
#region Imports


using System;
using System.Windows.Data;



#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Converter
{
    /// <summary>
    /// Konvertiert die Position des DC24VoltRedundancy-Moduels, anhand der redundanten Spannung, in einem
    /// 2x2-Grid (Row=0;Column=0).
    /// <para>Redundanter Spannung = 1: [Row=0;ColumnSpan=2]</para>
    /// <para>Redundanter Spannung = 2: [Row=1;Column=1]</para>
    /// </summary>
    internal class Dc24VoltRedundancyPositionConverter : IValueConverter
    {
        #region Properties

        /// <summary>
        /// These are the parameter strings the converter recognises, and XAML must pass exactly
        /// these names.
        /// </summary>
        public const string Row = "Row";
        public const string Column = "Column";
        public const string ColumnSpan = "ColumnSpan";

        #endregion

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // A value that is not an int, or a parameter that is not a string, yields 0.
            if( !(value is int) || !(parameter is string) )
                return 0;

            var redundantVoltage = (int)value;

            // For a count of 1 the results are Row 0, ColumnSpan 2 and Column 0. For a count of 2
            // they are Row 1, ColumnSpan 1 and Column 1. Any other count gives Row 1, ColumnSpan 1
            // and Column 0.
            switch( (string)parameter )
            {
                case Row:
                    if( redundantVoltage == 1 )
                        return 0;
                    return 1;
                case ColumnSpan:
                    if( redundantVoltage == 1 )
                        return 2;
                    return 1;
                case Column:
                    if( redundantVoltage == 2 )
                        return 1;
                    return 0;
            }

            // A parameter string that matches none of the three names also yields 0.
            return 0;
        }



        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
