namespace Cyravex.Data
{
    /// <summary>
    /// A row of a <see cref="Table"/>: the text of each of its cells, in column order.
    /// </summary>
    public class TableRow
    {
        public TableRow(int columnCount)
        {
            ColumnsContent = new string[columnCount];
        }

        public string[] ColumnsContent { get; private set; }
    }
}
