namespace Cyravex.IO.Excel
{
    /// <summary>
    /// Name and size of one sheet. Services derive from it to keep their own sheet object.
    /// </summary>
    public class ExcelSheetInfo
    {
        public ExcelSheetInfo(string name, int rowCount, int columnCount)
        {
            Name = name;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int ColumnCount { get; private set; }

        public string Name { get; private set; }

        public int RowCount { get; private set; }
    }
}
