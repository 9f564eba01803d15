using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Base.Windows.SelectionTool.Printing
{
    /// <summary>
    /// Turns the limit items of the limits view into print objects.
    /// </summary>
    public static class ProviderHelper
    {
        /// <summary>
        /// One print object per limit item, in the items' order; <paramref name="details" /> prints
        /// the detail tables instead of the summary tables.
        /// </summary>
        public static IEnumerable<LimitsPrintObject> CreateLimitsData(IEnumerable<LimitItemViewModel> limitItems, ITextAppComponent textAppComponent, bool details, string header, CultureInfo culture)
        {
            return limitItems.Select(limitItem => new LimitsPrintObject
            {
                IdentifiableText = header,
                Topic = limitItem.Topic,
                Title = textAppComponent.GetText(limitItem.LimitName),
                Description = string.IsNullOrEmpty(limitItem.Description) ? string.Empty : textAppComponent.GetText(limitItem.Description),
                Table = CreatePrintTable(details ? limitItem.DetailsLimitsProperties : limitItem.LimitProperties, textAppComponent, culture)
            }).ToList();
        }

        /// <summary>
        /// Copies the table with every cell as its display text; calculation results are shown as the
        /// limits grid shows them.
        /// </summary>
        private static DataTable CreatePrintTable(DataTable table, ITextAppComponent textAppComponent, CultureInfo culture)
        {
            var printTable = new DataTable();
            if (table == null)
                return printTable;

            foreach (DataColumn column in table.Columns)
                printTable.Columns.Add(column.ColumnName, typeof(string)).Caption = textAppComponent.GetText(column.ColumnName);

            foreach (DataRow row in table.Rows)
            {
                var cells = row.ItemArray.Select(cell =>
                {
                    var calculationResult = cell as CalculationResult;
                    if (calculationResult != null)
                        return calculationResult.ValueWithUnit == null ? string.Empty : calculationResult.ValueWithUnit.AsLimitsDisplayValue(culture);
                    return Convert.ToString(cell, culture);
                });
                printTable.Rows.Add(cells.ToArray<object>());
            }

            return printTable;
        }
    }
}
