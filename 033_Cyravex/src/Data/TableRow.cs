using System.Linq;

namespace Cyravex.Data
{
    /// <summary>
    /// A row of a <see cref="Table"/>: the text of each of its cells, in column order, empty until set
    /// (readers take the cells by position).
    /// </summary>
    public class TableRow
    {
        public TableRow(int columnCount)
        {
            ColumnsContent = Enumerable.Repeat(string.Empty, columnCount).ToArray();
        }

        public string[] ColumnsContent { get; private set; }
    }
}
