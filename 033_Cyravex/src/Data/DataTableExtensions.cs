namespace Cyravex.Data
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Writes a table as text: comma separated values, or tab separated text that spreadsheets take from the clipboard.
    /// </summary>
    public static class DataTableExtensions
    {
        /// <summary>
        /// Writes the rows, separated by the list separator of the current culture; a value holding the separator, a
        /// quote or a line break is quoted. With <paramref name="withHeader"/> the column captions come first.
        /// </summary>
        public static string ToCsv(this DataTable table, bool withHeader = false)
        {
            var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            return Write(table, withHeader, separator, value => Quote(value, separator));
        }

        /// <summary>
        /// Writes the rows with their column captions first, separated by tabs.
        /// </summary>
        public static string ToTabbedText(this DataTable table)
        {
            return Write(table, true, "\t", value => value.Replace('\t', ' '));
        }

        private static string Write(DataTable table, bool withHeader, string separator, Func<string, string> format)
        {
            var text = new StringBuilder();
            if (withHeader)
            {
                text.AppendLine(string.Join(separator, table.Columns.Cast<DataColumn>().Select(c => format(c.Caption))));
            }

            foreach (DataRow row in table.Rows)
            {
                text.AppendLine(string.Join(separator, row.ItemArray.Select(v => format(Convert.ToString(v, CultureInfo.CurrentCulture)))));
            }

            return text.ToString();
        }

        private static string Quote(string value, string separator)
        {
            if (value.Contains(separator) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r"))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }

            return value;
        }
    }
}
