using System.IO;

namespace Cyravex.IO.Excel
{
    /// <summary>
    /// Defines an interface for an service for excel file settings.
    /// </summary>
    public interface IExcelSerivce
    {
        /// <summary>
        /// Reads the <see cref="ExcelFileInfo"/> without content.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        ExcelFileInfo ReadFileInfo(string fileName);

        /// <summary>
        /// Reads the <see cref="ExcelFileInfo"/> without content.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        ExcelFileInfo ReadFileInfo(Stream stream);

        /// <summary>
        /// Reads a range of cells regarding the parameter into a two dimensional array.
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="row">Start row.</param>
        /// <param name="column">Start column</param>
        /// <param name="rowCount">End row.</param>
        /// <param name="columnCount">End column.</param>
        /// <returns></returns>
        string[,] ReadDataFromSheet(ExcelSheetInfo sheet, int row, int column, int rowCount = 1, int columnCount = 1);
    }
}
