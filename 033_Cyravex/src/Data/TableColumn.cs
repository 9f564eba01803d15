namespace Cyravex.Data
{
    /// <summary>
    /// A column of a <see cref="Table"/>.
    /// </summary>
    public class TableColumn
    {
        public TableColumn(string columnName)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; private set; }
    }
}
