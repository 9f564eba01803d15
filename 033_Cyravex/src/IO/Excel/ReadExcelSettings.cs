using System.IO;

namespace Cyravex.IO.Excel
{
    /// <summary>
    /// What to read: the file (or, for <see cref="Excel.FileType.ExcelStream"/>, the stream), its
    /// type, the sheet and the <see cref="Formats"/> of the result.
    /// </summary>
    public class ReadExcelSettings
    {
        public ReadExcelSettings(Formats format, FileType fileType, string filePath)
        {
            Format = format;
            FileType = fileType;
            FilePath = filePath;
        }

        public ReadExcelSettings(Formats format, FileType fileType, string filePath, string sheetName)
            : this(format, fileType, filePath)
        {
            SheetName = sheetName;
        }

        public string FilePath { get; private set; }

        public Stream FileStream { get; set; }

        public FileType FileType { get; private set; }

        public Formats Format { get; private set; }

        public string SheetName { get; private set; }
    }
}
