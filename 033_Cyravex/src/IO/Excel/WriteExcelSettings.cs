using System.Collections.Generic;
using System.Data;
using System.IO;
using Cyravex.IO.Excel.Styles;

namespace Cyravex.IO.Excel
{
    /// <summary>
    /// What to write and where: every table of <see cref="DataToWrite"/> becomes one sheet named
    /// after the table; the target is <see cref="TargetPath"/>, or <see cref="ResultStream"/> for
    /// <see cref="FileType.ExcelStream"/>.
    /// </summary>
    public class WriteExcelSettings
    {
        public WriteExcelSettings(FileType targetType, DataTable table)
        {
            TargetType = targetType;
            DataToWrite = new DataSet();
            DataToWrite.Tables.Add(table);
            // A new file with a header row is the common case.
            AsNewExcel = true;
            ColumnHeaderVisible = true;
            LockedSheets = new List<string>();
        }

        /// <summary>
        /// True writes a new workbook; false updates the sheets of the existing file at TargetPath.
        /// </summary>
        public bool AsNewExcel { get; set; }

        public bool ColumnHeaderVisible { get; set; }

        public DataSet DataToWrite { get; private set; }

        /// <summary>
        /// Names of the sheets that are locked after writing.
        /// </summary>
        public IList<string> LockedSheets { get; private set; }

        /// <summary>
        /// Allows an existing file or a filled ResultStream to be replaced.
        /// </summary>
        public bool OverrideContent { get; set; }

        /// <summary>
        /// On update, removes sheets of the existing file that no table of DataToWrite names.
        /// </summary>
        public bool RemoveObsoleteExistingContent { get; set; }

        public Stream ResultStream { get; set; }

        public StylesContainer StylesContainer { get; set; }

        public string TargetPath { get; set; }

        public FileType TargetType { get; private set; }
    }
}
