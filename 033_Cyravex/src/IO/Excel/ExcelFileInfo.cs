using System.Collections.Generic;

namespace Cyravex.IO.Excel
{
    /// <summary>
    /// The sheets of an excel file, read without their content.
    /// </summary>
    public class ExcelFileInfo
    {
        public ExcelFileInfo(IEnumerable<ExcelSheetInfo> sheets)
        {
            Sheets = sheets;
        }

        public IEnumerable<ExcelSheetInfo> Sheets { get; private set; }
    }
}
