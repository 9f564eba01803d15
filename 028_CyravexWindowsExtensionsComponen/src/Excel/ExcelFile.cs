    /*
     * Reads and writes spreadsheet data through the ComponentOne C1XLBook workbook and implements
     * IExcelFile. ReadFile and ReadFileAsync check the settings and load a book from a path or a
     * stream through GetAndLoadFile. They then turn the matching sheet into either a string[,] or
     * a DataTable; the async variants do the conversion on a task and report through the callback
     * and ReadCompleted. Write checks the settings, then either builds a new book with one sheet
     * per table (WriteNew) or rewrites an existing one (WriteUpdate), and both end in Save, which
     * writes to the target file or to a fresh MemoryStream in ResultStream. Progress is reported
     * per cell through ReadCellCounterChanged and WriteCellCounterChanged. WriteMigratedDataToFile
     * is a separate write path that uses only the first table of DataToWrite.
     */
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using C1.WPF.Excel;
    using Cyravex.IO;
    using Cyravex.IO.Excel;
    using Cyravex.IO.Excel.ValueObjects;

    namespace Cyravex.Windows.Extensions.ComponentOne.Excel
    {
        /// <summary>
        /// Class ExcelFile.
        /// </summary>
        /// <seealso cref="Cyravex.IO.Excel.IExcelFile" />
        public class ExcelFile
            : IExcelFile
        {
            #region private fields

            /// <summary>
            /// The excel office2007 extension
            /// </summary>
            private const string XlsxExtension = ".xlsx";
            #endregion private fields

            #region private methods

            /// <summary>
            /// Adds the comment.
            /// </summary>
            /// <param name="commentCell">The comment cell.</param>
            /// <param name="sheet">The sheet.</param>
            /// <param name="rowIndex">Index of the row.</param>
            /// <param name="columnIndex">Index of the column.</param>
            /// <param name="commentHeight">Height of the comment.</param>
            /// <param name="commentWodth">The commet wodth.</param>
            private void AddComment(CommentColumn commentCell, XLSheet sheet, int rowIndex, int columnIndex, int commentHeight = 2500, int commentWodth = 2000)
            {
                // Anchors the column's author and comment text at the given cell. The size applied
                // next falls back to the defaults of 2000 wide and 2500 high, because every caller
                // in this class passes only the first four arguments.
                sheet.Comments.Add(rowIndex, columnIndex, commentCell.Author, commentCell.Comment);
                // Size we can set in 1/100 dimensions -> 1,00 cm set this to 2500/100
                sheet.Comments[0].TextBox.Rectangle = new Rect(2300, 5000, commentWodth, commentHeight);
            }

            /// <summary>
            /// Adds the comment.
            /// </summary>
            /// <param name="commentCell">The comment cell.</param>
            /// <param name="sheet">The sheet.</param>
            /// <param name="rowIndex">Index of the row.</param>
            /// <param name="columnIndex">Index of the column.</param>
            /// <param name="commentHeight">Height of the comment.</param>
            /// <param name="commentWodth">The commet wodth.</param>
            private void AddComment(CommentCell commentCell, XLSheet sheet, int rowIndex, int columnIndex, int commentHeight = 2500, int commentWodth = 2000)
            {
                // Same steps as the CommentColumn overload, but for data cells written by
                // WriteDatas, where the anchor row is the data row rather than the header row.
                sheet.Comments.Add(rowIndex, columnIndex, commentCell.Author, commentCell.Comment);
                // Size we can set in 1/100 dimensions -> 1,00 cm set this to 2500/100
                sheet.Comments[0].TextBox.Rectangle = new Rect(2300, 5000, commentWodth, commentHeight);
            }

            /// <summary>
            /// Runs before any writing and throws instead of returning a flag, so Write can turn
            /// every failure into WriteCompleted(false). The checks run in order: null settings,
            /// then an empty DataSet, then the rules for the target type.
            /// </summary>
            private void CheckWriteSettings(WriteExcelSettings settings)
            {
                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                // A DataSet with no tables is rejected, because both WriteNew and WriteUpdate need
                // at least one table to place on a sheet.
                if (settings.DataToWrite == null
                    || settings.DataToWrite.Tables.Count < 1)
                {
                    throw new ArgumentException("settings contains no datas to write", "DataToWrite");
                }

                switch (settings.TargetType)
                {
                    case FileType.Csv:
                    case FileType.Excel:
                        if (string.IsNullOrEmpty(settings.TargetPath))
                        {
                            throw new ArgumentException("settings contains no valid file path", "TargetPath");
                        }

                        // In update mode the target file will be loaded by WriteUpdate, so it must
                        // already exist.
                        if (!settings.AsNewExcel
                            && !File.Exists(settings.TargetPath))
                        {
                            throw new FileNotFoundException("For the update of excel content the file could not be found.", settings.TargetPath);
                        }

                        // This check is skipped when the file does not exist yet, so a new target
                        // path passes without being opened.
                        if (File.Exists(settings.TargetPath)
                            && PathHelper.IsOpen(settings.TargetPath))
                        {
                            throw new Exception(string.Format("The process can not access the file '{0}' access, because it is used by another process", settings.TargetPath));
                        }

                        break;

                    // Stream targets need no path and no file checks; WriteUpdate falls back to
                    // ResultStream when TargetPath is empty.
                    case FileType.ExcelStream:
                        break;

                    default:
                        // Any other FileType value stops the write here, before a book is created.
                        throw new ArgumentOutOfRangeException("TargetType", settings.TargetType, "unknown file typ");
                }
            }

            /// <summary>
            /// Gets the loaded file.
            /// </summary>
            /// <param name="filePath">The file to read path.</param>
            /// <param name="fileType">Type of the file.</param>
            /// <returns>C1XLBook.</returns>
            /// <exception cref="System.Exception">
            /// an exception will throw, if the loading file can not be loadad
            /// or
            /// if the file typ is unknown
            /// </exception>
            private C1XLBook GetAndLoadFile(string filePath, FileType fileType)
            {
                // A missing path or missing file gives null rather than an exception.
                // GetSheetNames turns that null into an empty list. In the read methods the null
                // book fails inside their try blocks or task, so it comes back as an error result.
                if (string.IsNullOrEmpty(filePath)
                    || !File.Exists(filePath))
                {
                    // done at this point!!
                    return null;
                }

                try
                {
                    // Opened read-only, so loading does not need write access to the file.
                    var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                    var book = new C1XLBook();

                    switch (fileType)
                    {
                        case FileType.Csv:
                            // CSV content is loaded into the first sheet of a new book, which
                            // relies on a new C1XLBook already having a sheet at index 0.
                            book.Sheets[0].LoadCsv(fileStream);
                            break;

                        case FileType.Excel:
                            var fileInfo = new System.IO.FileInfo(filePath);
                            // The format is picked by an exact, case-sensitive match on the
                            // extension. For example, "data.xlsx" loads as OpenXml, while
                            // "DATA.XLSX" or "data.xls" loads with FileFormat.Default.
                            book.Load(fileStream, fileInfo.Extension == XlsxExtension ? FileFormat.OpenXml : FileFormat.Default, true);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException("fileType", fileType, "unknown file typ");
                    }

                    fileStream.Close();
                    fileStream.Dispose();

                    return book;
                }
                catch (Exception exc)
                {
                    // Every failure, including the unknown-type exception above, is wrapped in an
                    // ExcelException that keeps the original as the inner exception and also puts
                    // its text into the message.
                    throw new ExcelException(string.Format("Could not read file content as excel datas. Look at inner exception: {0}", exc), exc);
                }
            }

            /// <summary>
            /// Gets the and load file.
            /// </summary>
            /// <param name="stream">The stream.</param>
            /// <param name="fileType">Type of the file.</param>
            /// <returns>C1XLBook.</returns>
            /// <exception cref="Exception">
            /// Can not find file
            /// or
            /// unknown file typ
            /// </exception>
            private C1XLBook GetAndLoadFile(Stream stream, FileType fileType)
            {
                // The stream overload has no extension to look at, so Excel and ExcelStream both
                // load as OpenXml. The stream is not closed here, so the caller keeps ownership of
                // it.
                if (stream == null)
                {
                    // done at this point!!
                    return null;
                }

                try
                {
                    var book = new C1XLBook();

                    switch (fileType)
                    {
                        case FileType.Csv:
                            book.Sheets[0].LoadCsv(stream);
                            break;

                        case FileType.Excel:
                        case FileType.ExcelStream:
                            // The load assumes the stream is positioned at the workbook's first
                            // byte.
                            book.Load(stream, FileFormat.OpenXml, true);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException("fileType", fileType, "unknown file typ");
                    }

                    return book;
                }
                catch (Exception exc)
                {
                    throw new ExcelException(string.Format("Could not read stream content as excel datas. Look at inner exception: {0}", exc), exc);
                }
            }

            /// <summary>
            /// Gets the sheet.
            /// </summary>
            /// <param name="xlBook">The xl book.</param>
            /// <param name="sheetName">Name of the sheet.</param>
            /// <returns>XLSheet.</returns>
            private XLSheet GetSheet(C1XLBook xlBook, string sheetName)
            {
                // Returns the sheet with the given name if the book has one; otherwise it adds a
                // sheet to the book and returns that. Either way the returned sheet belongs to
                // xlBook.
                if (xlBook == null)
                {
                    throw new ArgumentNullException("xlBook");
                }

                if (xlBook.Sheets.Contains(sheetName))
                {
                    return xlBook.Sheets[sheetName];
                }

                // A null or empty name keeps the default name the library gives the new sheet.
                var sheet = xlBook.Sheets.Add();

                // set to empty is bugged!
                if (!string.IsNullOrEmpty(sheetName))
                {
                    sheet.Name = sheetName;
                }

                return sheet;
            }

            /// <summary>
            /// Raises the read complete.
            /// </summary>
            /// <param name="excelResult">The excel result.</param>
            private void RaiseReadComplete(ExcelResult excelResult)
            {
                // Raised after the caller's callback, with the same result object, so both
                // listeners see identical data.
                this.ReadCompleted?.Invoke(excelResult);
            }

            /// <summary>
            /// Reads the data as array asynchronous.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="callback">The callback.</param>
            /// <param name="xlBook">The xl book.</param>
            private void ReadDataAs2DArrayAsync(ReadExcelSettings settings, Action<ExcelResult> callback, C1XLBook xlBook)
            {
                // The book is already loaded, so only the conversion runs on the task, and this
                // method returns before it finishes. For Excel files only the sheet named
                // SheetName passes the filter; for Csv and ExcelStream every sheet passes and the
                // loop keeps overwriting, so the last sheet wins. For example, a stream workbook
                // with sheets A and B yields B. If nothing matches, the result carries a null
                // array.
                Task.Factory.StartNew(() =>
                {
                    string[,] dataArray = null;

                    foreach (
                        var sheet in
                            xlBook.Sheets.OfType<XLSheet>().Where(sheet => settings.SheetName == sheet.Name || settings.FileType != FileType.Excel)
                        )
                    {
                        // atm we read only one!
                        dataArray = this.ReadDataAs2DArray(sheet);
                    }

                    return dataArray;
                }).ContinueWith(result =>
                {
                    // A faulted read is reported as an error result instead of an array.
                    var excelResult = result.IsFaulted ? new ExcelResult(result.Exception) : new ExcelResult(result.Result, null);
                    // The callback runs before ReadCompleted, and both run in the continuation
                    // after the conversion task has ended, faulted or not.
                    callback.Invoke(excelResult);
                    this.RaiseReadComplete(excelResult);
                });
            }

            /// <summary>
            /// Reads the data as array.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="xlBook">The xl book.</param>
            /// <returns>ExcelResult.</returns>
            private ExcelResult ReadDataAs2DArray(ReadExcelSettings settings, C1XLBook xlBook)
            {
                // Same sheet filter as the async variant. Exceptions are not caught here; they
                // propagate to the try block in ReadFile, which turns them into an error result.
                string[,] dataArray = null;

                foreach (
                    var sheet in
                        xlBook.Sheets.OfType<XLSheet>().Where(sheet => settings.SheetName == sheet.Name || settings.FileType != FileType.Excel)
                    )
                {
                    // atm we read only one!
                    dataArray = this.ReadDataAs2DArray(sheet);
                }

                return new ExcelResult(dataArray, null);
            }

            /// <summary>
            /// Reads the data as array.
            /// </summary>
            /// <param name="sheet">The sheet.</param>
            /// <returns>string[][].</returns>
            private string[,] ReadDataAs2DArray(XLSheet sheet)
            {
                // Builds an array indexed [row, column] from the sheet's full row and column
                // counts, filling it column by column. For example, with 3 rows and 2 columns the
                // cells are read in the order [0,0], [1,0], [2,0], [0,1], and so on, and the
                // counter event fires with (1,6) through (6,6).
                var readedCells = 0;

                // get the columns count
                var columnsCount = sheet.Columns.Count;

                // get the rows count
                var rowsCount = sheet.Rows.Count;

                // A sheet with no rows or no columns gives a zero-length dimension, GetUpperBound
                // returns -1, and the loops below do not run.
                var returnData = new string[sheet.Rows.Count, sheet.Columns.Count];
                var maxI = returnData.GetUpperBound(0);
                var maxY = returnData.GetUpperBound(1);

                // the hole cells count!!
                var holeCells = columnsCount * rowsCount;

                for (int y = 0; y <= maxY; y++)
                {
                    for (int i = 0; i <= maxI; i++)
                    {
                        var content = sheet[i, y].Text;

                        // Empty cells become string.Empty, so callers never see null entries in
                        // the array.
                        returnData[i, y] = content != null
                            ? content.ToString(CultureInfo.InvariantCulture)
                            : string.Empty;

                        // Cell readed! -> raise counter event!!
                        this.ReadCellCounterChanged?.Invoke(++readedCells, holeCells);
                    }
                }

                return returnData;
            }

            /// <summary>
            /// Reads the data as data table.
            /// </summary>
            /// <param name="sheet">The sheet.</param>
            /// <returns>DataTable.</returns>
            private DataTable ReadDataAsDataTable(XLSheet sheet)
            {
                // Treats row 0 of the sheet as the header row and every later row as data; every
                // value is stored as a string. The progress total is columns × rows, and the
                // running counter starts at rows + 1.
                var returnDataTable = new DataTable();

                var ordinal = sheet.Columns.Count * sheet.Rows.Count;
                var sheetCellCounter = sheet.Rows.Count + 1;
                var columnsMaxIndex = sheet.Columns.Count;

                // add the columns
                for (var index = 0; index <= columnsMaxIndex - 1; index++)
                {
                    // DataColumnCollection.Add gives a null or empty header a default name such as
                    // "Column1", and throws if two headers have the same name.
                    returnDataTable.Columns.Add(sheet[0, index].Text);
                }

                // add all rows
                //  the first row holds the column headers
                for (int rowIndex = 1; rowIndex <= sheet.Rows.Count - 1; rowIndex++)
                {
                    // Each DataRow gets one value per sheet column, in the same order as the
                    // header columns added above.
                    var newRow = returnDataTable.NewRow();
                    for (var ordinalIndex = 0; ordinalIndex <= columnsMaxIndex - 1; ordinalIndex++)
                    {
                        var content = sheet[rowIndex, ordinalIndex].Text;

                        newRow[ordinalIndex] = content != null
                            ? content.ToString(CultureInfo.InvariantCulture)
                            : string.Empty;

                        // Cell readed! -> raise counter event!!
                        this.ReadCellCounterChanged?.Invoke(++sheetCellCounter, ordinal);
                    }

                    returnDataTable.Rows.Add(newRow);
                }

                return returnDataTable;
            }

            /// <summary>
            /// Reads the data as DataTable
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="callback">The callback.</param>
            /// <param name="xlBook">The xl book.</param>
            private void ReadDataAsDataTableAsync(ReadExcelSettings settings, Action<ExcelResult> callback, C1XLBook xlBook)
            {
                // Unlike the array variant, this starts from an empty DataTable, so a read where
                // no sheet matches still returns a table with no columns instead of null.
                Task.Factory.StartNew(() =>
                {
                    var dataTable = new DataTable();

                    foreach (
                        var sheet in
                            xlBook.Sheets.OfType<XLSheet>().Where(sheet => settings.SheetName == sheet.Name || settings.FileType != FileType.Excel)
                        )
                    {
                        // atm we read only one!
                        dataTable = this.ReadDataAsDataTable(sheet);
                    }

                    return dataTable;
                }).ContinueWith(result =>
                {
                    // A faulted task gives an error result; otherwise the table goes in the second
                    // slot of ExcelResult and the array slot stays null.
                    var excelResult = result.IsFaulted ? new ExcelResult(result.Exception) : new ExcelResult(null, result.Result);
                    callback.Invoke(excelResult);
                    this.RaiseReadComplete(excelResult);
                });
            }

            /// <summary>
            /// Reads the data as DataTable.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="xlBook">The xl book.</param>
            /// <returns>ExcelResult.</returns>
            private ExcelResult ReadDataAsDataTable(ReadExcelSettings settings, C1XLBook xlBook)
            {
                // This filter differs from the other three: ExcelStream is treated like Excel, so
                // only the sheet named SheetName is read. For example, a synchronous DataTable
                // read of a stream workbook with SheetName "Data" returns only that sheet, while
                // the async read returns the last sheet.
                var dataTable = new DataTable();

                foreach (
                    var sheet in
                        xlBook.Sheets.OfType<XLSheet>().Where(sheet => settings.SheetName == sheet.Name || (settings.FileType != FileType.Excel && settings.FileType != FileType.ExcelStream))
                    )
                {
                    // atm we read only one!
                    dataTable = this.ReadDataAsDataTable(sheet);
                }

                return new ExcelResult(null, dataTable);
            }
            #endregion private methods

            #region public properties

            /// <summary>
            /// Occurs when [new cell readed].
            /// </summary>
            public event Action<int, int> ReadCellCounterChanged;

            /// <summary>
            /// Read completed event
            /// </summary>
            public event Action<ExcelResult> ReadCompleted;

            /// <summary>
            /// Occurs when [new cell written].
            /// </summary>
            public event Action<string, int, int> WriteCellCounterChanged;

            /// <summary>
            /// Write completed event
            /// </summary>
            public event Action<bool> WriteCompleted;
            #endregion public properties

            #region public functions

            /// <summary>
            /// Gets the sheet names.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <returns>IEnumerable{System.String}.</returns>
            public IEnumerable<string> GetSheetNames(ReadExcelSettings settings)
            {
                // Works only from a file path; the stream in settings is not used. A load failure
                // still throws the ExcelException from GetAndLoadFile.
                if (settings == null)
                {
                    return Enumerable.Empty<string>();
                }

                var loadedBook = this.GetAndLoadFile(settings.FilePath, settings.FileType);
                
                // A missing file gives a null book and so an empty sequence. The names are
                // projected lazily from the loaded book.
                return loadedBook?.Sheets.OfType<XLSheet>().Select(sheet => sheet.Name) ?? Enumerable.Empty<string>();
            }
            /// <summary>
            /// Reads from the specified settings.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="callback">The callback.</param>
            public void ReadFileAsync(ReadExcelSettings settings, Action<ExcelResult> callback)
            {
                // A path is required for every type except ExcelStream, and Excel files also need
                // a SheetName. Incomplete settings are reported through the callback and
                // ReadCompleted instead of being thrown.
                if ((settings.FileType != FileType.ExcelStream &&
                    string.IsNullOrEmpty(settings.FilePath)) || (settings.FileType == FileType.Excel
                    && string.IsNullOrEmpty(settings.SheetName)))
                {
                    // uncompleted settings
                    var excelResult = new ExcelResult(new Exception("settings not completely fileld"));
                    callback.Invoke(excelResult);
                    this.RaiseReadComplete(excelResult);

                    return;
                }

                // Loading runs on the calling thread and outside the try block below. A load
                // failure therefore escapes from this method as an ExcelException instead of
                // reaching the callback.
                var xlBook = settings.FileType == FileType.ExcelStream ? GetAndLoadFile(settings.FileStream, settings.FileType) : GetAndLoadFile(settings.FilePath, settings.FileType);

                try
                {
                    // Only Formats.ArrayData yields the string array; every other format value
                    // yields a DataTable.
                    if (settings.Format == Formats.ArrayData)
                    {
                        this.ReadDataAs2DArrayAsync(settings, callback, xlBook);
                    }
                    else
                    {
                        this.ReadDataAsDataTableAsync(settings, callback, xlBook);
                    }
                }
                catch (Exception exc)
                {
                    // Only the message of the caught exception is kept; the new exception has no
                    // inner exception.
                    var excelResult = new ExcelResult(new Exception(exc.Message));
                    callback.Invoke(excelResult);
                    this.RaiseReadComplete(excelResult);
                }
            }

            /// <summary>
            /// Reads from the specified settings.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <returns>ExcelResult.</returns>
            public ExcelResult ReadFile(ReadExcelSettings settings)
            {
                // Same completeness rule as ReadFileAsync, but the problem is returned as an error
                // result instead of being sent to a callback.
                if ((settings.FileType != FileType.ExcelStream &&
                    string.IsNullOrEmpty(settings.FilePath)) || (settings.FileType == FileType.Excel 
                    && string.IsNullOrEmpty(settings.SheetName)))
                {
                    // uncompleted settings
                    return new ExcelResult(new Exception("settings not completely fileld"));
                }

                // As in the async path, a load failure throws an ExcelException to the caller
                // because it happens before the try block.
                var xlBook = settings.FileType == FileType.ExcelStream ? GetAndLoadFile(settings.FileStream, settings.FileType) : GetAndLoadFile(settings.FilePath, settings.FileType);

                try
                {
                    if (settings.Format == Formats.ArrayData)
                    {
                        return this.ReadDataAs2DArray(settings, xlBook);
                    }

                    return this.ReadDataAsDataTable(settings, xlBook);
                }
                catch (Exception exc)
                {
                    // Conversion failures, including a null book from a missing file, come back as
                    // an error result that keeps only the message.
                    return new ExcelResult(new Exception(exc.Message));
                }
            }

            /// <summary>
            /// Saves the specified excell file type.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="xlBook">The xl book.</param>
            private void Save(WriteExcelSettings settings, C1XLBook xlBook)
            {
                // Writes the finished book to its target and then disposes it, so the book must
                // not be used after this call. An existing target is rejected unless
                // OverrideContent is set.
                switch (settings.TargetType)
                {
                    case FileType.Csv:
                    case FileType.Excel:
                        xlBook.UseTempStorage = false;
                        // For example, saving to a path that already exists with OverrideContent
                        // false throws, and nothing is written.
                        if (File.Exists(settings.TargetPath) && !settings.OverrideContent)
                        {
                            throw new Exception($"The file '{settings.TargetPath}' already exists. Use settings '{nameof(settings.OverrideContent)}' for override existing file.");
                        }

                        xlBook.Save(settings.TargetPath);
                    break;

                    case FileType.ExcelStream:
                        xlBook.UseTempStorage = false;
                        // A non-null ResultStream counts as already filled. With OverrideContent
                        // set, it is replaced by a new stream rather than written into.
                        if (settings.ResultStream != null && !settings.OverrideContent)
                        {
                            throw new Exception($"The target stream already filled. Use settings '{nameof(settings.OverrideContent)}' for override existing stream.");
                        }

                        // The book is saved as OpenXml into a new MemoryStream, which is rewound
                        // so the caller can read it from the start.
                        settings.ResultStream = new MemoryStream();
                        xlBook.Save(settings.ResultStream, FileFormat.OpenXml); // !!!--> Several Bugs in Biff
                        settings.ResultStream.Position = 0;

                    break;

                    default:
                        throw new Exception(string.Format("Unknown format for writing excel file ('{0}')", settings.TargetType));
                }

                xlBook.Dispose();
            }

            /// <summary>
            /// Writes to file.
            /// </summary>
            /// <param name="settings">The settings.</param>
            public void Write(WriteExcelSettings settings)
            {
                // Any failure, whether from validation, writing or saving, first raises
                // WriteCompleted(false) and is then rethrown wrapped in an ExcelException. Callers
                // therefore get both the event and the exception.
                try
                {
                    this.CheckWriteSettings(settings);

                    if (settings.AsNewExcel)
                    {
                        this.WriteNew(settings);
                    }
                    else
                    {
                        this.WriteUpdate(settings);
                    }

                    this.WriteCompleted?.Invoke(true);
                }
                catch (Exception exc)
                {
                    this.WriteCompleted?.Invoke(false);
                    throw new ExcelException(string.Format("Could not write excel. Look at inner exception: {0}", exc), exc);
                }
            }

            /// <summary>
            /// Writes the columns.
            /// </summary>
            /// <param name="sheet">The sheet.</param>
            /// <param name="datas">The datas.</param>
            /// <param name="settings">The settings.</param>
            private void WriteColumns(XLSheet sheet, DataTable datas, WriteExcelSettings settings)
            {
                // Writes one header cell per DataColumn into row 0, using a single header style
                // shared by all of them.
                var headerStyle = ExcelStylingHelper.GetStylingForHeader(sheet, settings);
                foreach (DataColumn column in datas.Columns)
                {
                    var newSheetColumn = sheet.Columns.Add();
                    // WriteDatas clears the sheet's columns before calling this method, so the
                    // indexes run 0 to n-1 in the DataTable's column order.
                    var columIndex = sheet.Columns.IndexOf(newSheetColumn);
                    sheet[0, columIndex].Style = headerStyle;

                    // The hyperlink test comes first because a HyperlinkColumn is also accepted as
                    // a CommentColumn; in the comment branch it would lose its link.
                    var hyperlinkColumn = column as HyperlinkColumn;
                    if (hyperlinkColumn != null)
                    {
                        sheet[0, columIndex].Value = hyperlinkColumn.DisplayText;
                        sheet[0, columIndex].Hyperlink = hyperlinkColumn.Path;

                        if (hyperlinkColumn.HasComment)
                        {
                            this.AddComment(hyperlinkColumn, sheet, 0, columIndex);
                        }
                    }
                    else if (column is CommentColumn)
                    {
                        var commentColumn = (CommentColumn) column;

                        sheet[0, columIndex].Value = commentColumn.DisplayText;

                        if (commentColumn.HasComment)
                        {
                            this.AddComment(commentColumn, sheet, 0, columIndex);
                        }
                    }
                    else
                    {
                        // Plain columns show their ColumnName as the header text.
                        sheet[0, columIndex].Value = column.ColumnName;
                    }
                }
            }

            /// <summary>
            /// Writes the datas.
            /// </summary>
            /// <param name="sheet">The sheet.</param>
            /// <param name="datas">The datas.</param>
            /// <param name="settings">The settings.</param>
            /// <exception cref="System.ArgumentNullException">
            /// sheet
            /// or
            /// datas
            /// </exception>
            private void WriteDatas(XLSheet sheet, DataTable datas, WriteExcelSettings settings)
            {
                // Replaces the sheet's whole content with one DataTable. It may run on several
                // tasks at once, one per sheet, from WriteNew and WriteUpdate.
                if (sheet == null)
                {
                    throw new ArgumentNullException("sheet");
                }

                if (datas == null)
                {
                    throw new ArgumentNullException("datas");
                }

                // Clearing first means an updated sheet keeps none of its old rows or columns.
                sheet.Columns.Clear();
                sheet.Rows.Clear();

                // should the sheet be locked?
                if (settings.LockedSheets.Contains(sheet.Name))
                {
                    sheet.Locked = true;
                }

                // When headers are hidden, no header row is written and the data starts at row 0.
                if (settings.ColumnHeaderVisible)
                {
                    this.WriteColumns(sheet, datas, settings);
                }

                // The reported total is columns × (columns + 1), and the running index starts at
                // the column count. For example, with 3 columns the total is 12 and the first cell
                // reports 4.
                var ordinal = datas.Columns.Count * (datas.Columns.Count + 1);
                var ordinalIndex = datas.Columns.Count; //Memory for alle columns

                var hyperlinkStyle = ExcelStylingHelper.GetStylingForContent(sheet, settings, false);
                var hyperlinkAlternatedStyle = ExcelStylingHelper.GetStylingForContent(sheet, settings , true);

                for (int rowIndex = 0; rowIndex < datas.Rows.Count;rowIndex++ )
                {
                    // A rowIndex of 0, 2, 4 and so on uses the first content style, and 1, 3, 5
                    // use the alternated one, which gives the banding.
                    var odd = rowIndex % 2 == 0;
                    var contentStyle = odd ? hyperlinkStyle : hyperlinkAlternatedStyle;

                    var row = datas.Rows[rowIndex];

                    sheet.Rows.Add();
                    // The sheet row is shifted down by one when a header row was written.
                    var xlRow = rowIndex + (settings.ColumnHeaderVisible ? 1 : 0);

                    for (int columnIndex = 0; columnIndex < row.ItemArray.Length; columnIndex++)
                    {
                        var cell = sheet[xlRow, columnIndex];
                        ordinalIndex++;

                        cell.Style = contentStyle;

                        var cellVal = row.ItemArray[columnIndex];
                        // The hyperlink test again comes before the comment test. A hyperlink cell
                        // ends with a hyperlink font derived from the row's style, which replaces
                        // the style set above.
                        var hyperlinkCell = cellVal as HyperlinkCell;

                        if (hyperlinkCell != null)
                        {
                            cell.Value = hyperlinkCell.DisplayText;
                            cell.Hyperlink = hyperlinkCell.Path;
                            cell.Style = ExcelStylingHelper.GetHyperlinkFont(sheet, settings, contentStyle);

                            if (hyperlinkCell.HasComment)
                            {
                                this.AddComment(cellVal as CommentCell, sheet, xlRow, columnIndex);
                            }
                        }
                        else if (cellVal is CommentCell)
                        {
                            var commentCell = (CommentCell)cellVal;
                            cell.Value = commentCell.DisplayText;

                            if (commentCell.HasComment)
                            {
                                this.AddComment(cellVal as CommentCell, sheet, xlRow, columnIndex);
                            }
                        }
                        else
                        {
                            // Other values are assigned as they are, keeping numbers and dates
                            // typed, unlike the migrated-data writes, which call ToString.
                            cell.Value = cellVal;
                        }

                        // The event can fire from several task threads at once, each reporting its
                        // own sheet name, so handlers must cope with concurrent calls.
                        this.WriteCellCounterChanged?.Invoke(sheet.Name, ordinalIndex, ordinal);
                    }
                }

                // Column autosizing needs both a StylesContainer and its AutoFit flag.
                if (settings.StylesContainer != null && settings.StylesContainer.AutoFit)
                {
                    ExcelStylingHelper.AutoSizeColumns(sheet);
                }

            }

            /// <summary>
            /// Writes the migrated data to excel file.
            /// </summary>
            /// <param name="dataToWrite">The settings.</param>
            /// <param name="filePath">The file path.</param>
            /// <param name="fileType">Type of the file.</param>
            /// <param name="sheetName">Name of the sheet.</param>
            private void WriteMigratedDataToExistingFile(DataTable dataToWrite, string filePath, FileType fileType, string sheetName)
            {
                // Writes only the last three columns of the table into an existing sheet. For
                // example, a table with 5 columns writes its columns 2, 3 and 4 into the same
                // column indexes, in sheet rows 1 to n, below the existing header row.
                var ordinal = dataToWrite.Rows.Count * 3;
                var ordinalIndex = 4;

                // A missing file gives a null book, which makes GetSheet throw
                // ArgumentNullException.
                var xlBook = GetAndLoadFile(filePath, fileType);
                var sheet = this.GetSheet(xlBook, sheetName);

                var columsToWrite = dataToWrite.Columns.Count - 3;

                // Header cells are appended only when the sheet has fewer columns than the table.
                // Each new header goes into the column just added at the end of the sheet.
                if (sheet.Columns.Count < dataToWrite.Columns.Count)
                {
                    for (int index = columsToWrite; index <= dataToWrite.Columns.Count - 1; index++)
                    {
                        sheet.Columns.Add();
                        sheet[0, sheet.Columns.Count - 1].Value = dataToWrite.Columns[index].ColumnName;
                    }
                }

                for (int columnIndex = columsToWrite; columnIndex <= dataToWrite.Columns.Count - 1; columnIndex++)
                {
                    for (int rowIndex = 0; rowIndex <= dataToWrite.Rows.Count - 1; rowIndex++)
                    {
                        // Values are written as text; a DBNull value becomes an empty string.
                        sheet[rowIndex + 1, columnIndex].Value = dataToWrite.Rows[rowIndex].ItemArray[columnIndex].ToString();
                        this.WriteCellCounterChanged?.Invoke(sheet.Name, ++ordinalIndex, ordinal);
                    }
                }

                // Saved back to the same path with no OverrideContent check, then disposed.
                xlBook.Save(filePath);
                xlBook.Dispose();
            }

            /// <summary>
            /// Writes the file asynchronous.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <param name="callback">The callback.</param>
            public void WriteMigratedDataToFile(WriteExcelSettings settings, Action<bool> callback)
            {
                // Uses only the first table of the DataSet. A target path is required even for
                // ExcelStream, and Excel targets also need a table name because it selects the
                // sheet to update.
                var dataToWrite = settings.DataToWrite?.Tables[0];

                if (settings.DataToWrite == null
                    || string.IsNullOrEmpty(settings.TargetPath)
                    || (settings.TargetType == FileType.Excel && string.IsNullOrEmpty(dataToWrite.TableName)))
                {
                    // Invalid settings are reported as false through both the callback and
                    // WriteCompleted, without throwing.
                    callback.Invoke(false);
                    this.WriteCompleted?.Invoke(false);
                    return;
                }

                // Exceptions from either write path are not caught here, so they reach the caller
                // and the callback is not invoked.
                if (settings.AsNewExcel)
                {
                    this.WriteMigratedDataToNewFile(settings);
                }
                else
                {
                    this.WriteMigratedDataToExistingFile(dataToWrite, settings.TargetPath, settings.TargetType, dataToWrite.TableName);
                }

                // On success only the callback receives true; WriteCompleted is not raised on this
                // path.
                callback.Invoke(true);
            }

            /// <summary>
            /// Writes the migrated data to new file.
            /// </summary>
            /// <param name="settings">The settings.</param>
            private void WriteMigratedDataToNewFile(WriteExcelSettings settings)
            {
                // Writes every column of the first table into the first sheet of a new book, with
                // headers in row 0 and data from row 1.
                var dataToWrite = settings.DataToWrite.Tables[0];

                var ordinal = (dataToWrite.Rows.Count + 1)*dataToWrite.Columns.Count;
                var ordinalIndex = 1;
                var xlBook = new C1XLBook();

                var newSheet = xlBook.Sheets[0];
                // An empty table name keeps the sheet's default name.
                newSheet.Name = string.IsNullOrEmpty(dataToWrite.TableName) ? newSheet.Name : dataToWrite.TableName;

                foreach (var col in dataToWrite.Columns)
                {
                    newSheet.Columns.Add();
                    // The header text comes from each DataColumn's ToString.
                    newSheet[0, newSheet.Columns.Count - 1].Value = col.ToString();
                }

                // All rows are added first, so the column-by-column loop below writes only into
                // rows that already exist.
                for (var i = 0; i <= dataToWrite.Rows.Count - 1; i++)
                {
                    newSheet.Rows.Add();
                }

                for (var colIndex = 0; colIndex <= dataToWrite.Columns.Count - 1; colIndex++)
                {
                    for (var rowIndex = 0; rowIndex <= dataToWrite.Rows.Count - 1; rowIndex++)
                    {
                        newSheet[rowIndex + 1, colIndex].Value = dataToWrite.Rows[rowIndex].ItemArray[colIndex].ToString();
                        this.WriteCellCounterChanged?.Invoke(newSheet.Name, ++ordinalIndex, ordinal);
                    }
                }


                switch (settings.TargetType)
                {
                    // File targets are saved, then read back into a new, rewound MemoryStream in
                    // ResultStream, so callers get the bytes for every target type. Unlike Save,
                    // no OverrideContent check is made here.
                    case FileType.Csv:
                    case FileType.Excel:
                        xlBook.Save(settings.TargetPath);

                        using(var fs = new FileStream(settings.TargetPath, FileMode.Open))
                        {
                            settings.ResultStream = new MemoryStream();
                            fs.CopyTo(settings.ResultStream);
                            settings.ResultStream.Position = 0;
                        }

                        break;

                    // Stream targets get an OpenXml copy in a new MemoryStream, rewound to
                    // position 0.
                    case FileType.ExcelStream:
                        xlBook.UseTempStorage = false;
                        settings.ResultStream = new MemoryStream();
                        xlBook.Save(settings.ResultStream, FileFormat.OpenXml); // !!!--> Several Bugs in Biff
                        settings.ResultStream.Position = 0;
                        break;

                    default:
                        throw new Exception(string.Format("Unknown format for writing excel file ('{0}')", settings.TargetType));
                }

                xlBook.Dispose();
            }

            /// <summary>
            /// Writes the new.
            /// </summary>
            /// <param name="settings">The settings.</param>
            private void WriteNew(WriteExcelSettings settings)
            {
                var xlBook = new C1XLBook();

                // The default sheets of the new book are removed, so the saved book holds only one
                // sheet per table.
                xlBook.Sheets.Clear();

                for (var i = 0; i < settings.DataToWrite.Tables.Count; i++)
                {
                    // Each character in this set splits the table name, and the remaining parts
                    // are joined with "\n". For example, "Sales/North" becomes "Sales\nNorth", and
                    // "a..b" becomes "a\nb" because empty parts are dropped.
                    char[] data = "*[]/\\?.".ToCharArray();

                    if (settings.DataToWrite.Tables[i].TableName.IndexOfAny(data) != -1)
                    {
                        var tempValues = settings.DataToWrite.Tables[i].TableName.Split(data,
                            StringSplitOptions.RemoveEmptyEntries);

                        settings.DataToWrite.Tables[i].TableName = string.Join("\n", tempValues);
                    }

                    // Names longer than 31 characters, Excel's sheet-name limit, are cut to the
                    // first 31. This renaming changes the table names in the caller's DataSet.
                    if (settings.DataToWrite.Tables[i].TableName.Length > 31)
                    {
                        settings.DataToWrite.Tables[i].TableName = settings.DataToWrite.Tables[i].TableName.Substring(0,
                            31);
                    }
                }

                // Sheets are added on this thread, in table order, while ToArray enumerates the
                // query; only WriteDatas runs in parallel, one task per table. If any task fails,
                // WaitAll throws an AggregateException, which Write wraps.
                Task.WaitAll(
                    settings.DataToWrite.Tables.Cast<DataTable>()
                        .Select(
                            dataTable =>
                                new
                                {
                                    dataTable,
                                    sheet = string.IsNullOrEmpty(dataTable.TableName) ? xlBook.Sheets.Add() : xlBook.Sheets.Add(dataTable.TableName)
                                })
                        .Select(
                            d => Task.Factory.StartNew(() => WriteDatas(d.sheet, d.dataTable, settings)))
                        .ToArray());

                // Save writes the book to its target and disposes it.
                this.Save(settings, xlBook);
            }

            /// <summary>
            /// Writes the specified settings.
            /// </summary>
            /// <param name="settings">The settings.</param>
            /// <exception cref="System.Exception">Could not load content form file or stream</exception>
            private void WriteUpdate(WriteExcelSettings settings)
            {
                C1XLBook xlBook;

                // A target path takes precedence over ResultStream. For file targets,
                // CheckWriteSettings has already made sure the file exists.
                if (!string.IsNullOrEmpty(settings.TargetPath))
                {
                    xlBook = this.GetAndLoadFile(settings.TargetPath, settings.TargetType);
                }
                else if (settings.ResultStream != null)
                {
                    xlBook = this.GetAndLoadFile(settings.ResultStream, settings.TargetType);
                }
                else
                {
                    throw new Exception("Could not load content form file or stream");
                }

                // The same task list is reused later for the second phase of writing new sheets.
                var taskArray = new List<Task>();
                var obsoleteSheets = new List<XLSheet>();

                // Each existing sheet is matched to a table by name, through the
                // DataTableCollection name indexer.
                foreach (XLSheet sheet in xlBook.Sheets)
                {
                    var updateDatas = settings.DataToWrite.Tables[sheet.Name];
                    if (updateDatas != null)
                    {
                        // first the tables with new datas and existing sheets
                        // Each table is removed from DataToWrite on this thread before its sheet
                        // is written. The loop after the wait therefore sees only tables with no
                        // matching sheet, and it creates a new sheet for each of them. This also
                        // removes the tables from the caller's DataSet.
                        settings.DataToWrite.Tables.Remove(updateDatas); // remove from datable -> now its clear which new sheets must be added
                        // Each iteration gets its own sheet and updateDatas variables, so every
                        // task writes its own pair.
                        taskArray.Add(Task.Factory.StartNew(() =>
                        {
                            this.WriteDatas(sheet, updateDatas, settings);
                        }));
                    }
                    else
                    {
                        // perhaps we must remove this sheet later -> becaus it come from existing file and has no content
                        // in datatables!
                        obsoleteSheets.Add(sheet); 
                    }
                }

                // All writes to existing sheets must finish before sheets are removed or added
                // below.
                Task.WaitAll(taskArray.ToArray());
                taskArray.Clear();

                // now remove the usually not existign sheets, if RemoveObsoleteExistingContent = TRUE
                if (settings.RemoveObsoleteExistingContent)
                {
                    // When the flag is false, sheets with no matching table keep their old content
                    // unchanged.
                    obsoleteSheets.ForEach(sheet => xlBook.Sheets.Remove(sheet));
                }

                // now add all new sheets/datatables
                taskArray.AddRange(settings.DataToWrite.Tables.Cast<DataTable>()
                        .Select(
                            newDatas =>
                                new
                                {
                                    newDatas,
                                    sheet = string.IsNullOrEmpty(newDatas.TableName) ? xlBook.Sheets.Add() : xlBook.Sheets.Add(newDatas.TableName)
                                })
                        .Select(
                            d => Task.Factory.StartNew(() => WriteDatas(d.sheet, d.newDatas, settings))));

                // New sheets are written in parallel in the same way as WriteNew does it.
                Task.WaitAll(taskArray.Cast<Task>().ToArray());

                settings.OverrideContent = true; // bc we want really write the content, its simple, we write an update as an new file
                // Save writes the book to TargetPath for file types, or to a new ResultStream for
                // ExcelStream, and disposes the book.
                Save(settings, xlBook);
            }
        #endregion public functions
    }
}
