namespace Cyravex.Data
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A plain table of text cells: named columns and a fixed number of rows, each with one cell per column. Cells
    /// start empty (null) until they are set.
    /// </summary>
    public class Table
    {
        /// <summary>
        /// Creates <paramref name="rowCount"/> empty rows for the given columns.
        /// </summary>
        public Table(int rowCount, IEnumerable<string> columnNames)
        {
            Columns = columnNames.Select(name => new TableColumn(name)).ToList();
            Rows = Enumerable.Range(0, rowCount).Select(index => new TableRow(Columns.Count)).ToList();
        }

        public List<TableColumn> Columns { get; private set; }

        public List<TableRow> Rows { get; private set; }

        /// <summary>
        /// Sets the text of the cell in the given row and column (both counted from 0).
        /// </summary>
        public void SetCellContent(int row, int column, string content)
        {
            Rows[row].ColumnsContent[column] = content;
        }
    }
}
