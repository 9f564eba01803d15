namespace Cyravex.IO.Excel
{
    public enum FileType
    {
        /// <summary>
        /// Implicit values are 0, 1 and 2; reordering changes any stored numbers.
        /// </summary>
        Csv,
        Excel,
        ExcelStream,

        /// <summary>
        /// Names callers use for an .xlsx workbook, which is an Excel file.
        /// </summary>
        Xlsx = Excel,
        XLSX = Excel
    }
}
