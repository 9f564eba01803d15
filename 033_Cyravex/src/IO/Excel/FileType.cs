namespace Cyravex.IO.Excel
{
    public enum FileType
    {
        /// <summary>
        /// Implicit values are 0, 1 and 2; reordering changes any stored numbers.
        /// </summary>
        Csv,
        Excel,
        ExcelStream
    }
}
