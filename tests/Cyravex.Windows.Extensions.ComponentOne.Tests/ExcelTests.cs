/*
 * Tests for Excel file reading and writing where the settings are incomplete or the file is
 * missing. Writing wraps the cause in ExcelException and reports false through WriteCompleted.
 * Reading returns a result that carries an exception in place of data, both directly and through
 * the asynchronous read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using Cyravex.IO.Excel;
using Cyravex.Windows.Extensions.ComponentOne.Excel;
using Xunit;

namespace Cyravex.Windows.Extensions.ComponentOne.Tests
{
    /// <summary>
    /// Only the paths that build no workbook: the C1XLBook stand-in needs PresentationCore
    /// (System.Windows.Media.Color), which Mono lacks.
    /// </summary>
    public class ExcelTests
    {
        /// <summary>
        /// A path that never exists, unique per test instance.
        /// </summary>
        private readonly string _missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");

        private static DataTable Table(string name = "T")
        {
            var table = new DataTable(name);
            table.Columns.Add("A");
            return table;
        }

        [Fact]
        public void WritingIncompleteSettingsReportsFailureAndThrows()
        {
            var file = new ExcelFile();
            var completed = new List<bool>();
            // WriteCompleted receives false for each failed write.
            file.WriteCompleted += completed.Add;
            var noData = new WriteExcelSettings(FileType.ExcelStream, Table());
            // Removing the table leaves the settings with no data to write.
            noData.DataToWrite.Tables.Clear();
            var callbacks = new List<bool>();

            // Each write fails with ExcelException, and the inner exception names the cause. A
            // null setting gives ArgumentNullException, and missing data or a missing target path
            // gives ArgumentException. Writing into an existing file that is not there gives
            // FileNotFoundException.
            Assert.IsType<ArgumentNullException>(Assert.Throws<ExcelException>(() => file.Write(null)).InnerException);
            Assert.IsType<ArgumentException>(Assert.Throws<ExcelException>(() => file.Write(noData)).InnerException);
            Assert.IsType<ArgumentException>(Assert.Throws<ExcelException>(() => file.Write(new WriteExcelSettings(FileType.Excel, Table()))).InnerException);
            Assert.IsType<FileNotFoundException>(Assert.Throws<ExcelException>(() => file.Write(
                new WriteExcelSettings(FileType.Excel, Table()) { AsNewExcel = false, TargetPath = _missing })).InnerException);
            // This call does not throw: it reports false to its callback and to WriteCompleted.
            // That makes the fifth false after the four failed writes.
            file.WriteMigratedDataToFile(new WriteExcelSettings(FileType.Excel, Table()), callbacks.Add); // no target path

            Assert.Equal(new[] { false, false, false, false, false }, completed);
            Assert.Equal(new[] { false }, callbacks);
        }

        [Fact]
        public void ReadingIncompleteSettingsOrAMissingFileGivesAnErrorInsteadOfData()
        {
            var file = new ExcelFile();
            var results = new List<ExcelResult>();
            var done = new ManualResetEventSlim();
            file.ReadCompleted += r => done.Set();

            // ReadFile does not throw for a missing file and returns the exception in its result.
            Assert.NotNull(file.ReadFile(new ReadExcelSettings(Formats.DataTable, FileType.Excel, _missing)).Exception);
            var missing = file.ReadFile(new ReadExcelSettings(Formats.ArrayData, FileType.Excel, _missing, "T"));
            Assert.NotNull(missing.Exception);
            Assert.Null(missing.ResultArray);
            // Sheet names of a missing file come back as an empty list.
            Assert.Empty(file.GetSheetNames(new ReadExcelSettings(Formats.DataTable, FileType.Csv, _missing)));

            file.ReadFileAsync(new ReadExcelSettings(Formats.DataTable, FileType.Csv, null), results.Add);
            // With a null path the read has already finished when ReadFileAsync returns, so the
            // event is set without waiting.
            Assert.True(done.IsSet);
            Assert.NotNull(Assert.Single(results).Exception);

            var service = new ExcelService();
            Assert.Null(service.ReadFileInfo(_missing));
            // A missing file gives no file info, and reading a sheet with zero rows and columns
            // gives no data.
            Assert.Empty(service.ReadDataFromSheet(new ExcelSheetInfo("T", 1, 1), 0, 0));
        }

        [Fact]
        public void ReadingAMissingFileAsArrayInTheBackgroundReportsTheError()
        {
            var file = new ExcelFile();
            var results = new List<ExcelResult>();
            var done = new ManualResetEventSlim();
            file.ReadCompleted += r => done.Set();

            file.ReadFileAsync(new ReadExcelSettings(Formats.ArrayData, FileType.Excel, _missing, "T"), results.Add);

            // This read does run in the background, so the test waits up to ten seconds for it.
            Assert.True(done.Wait(10000));
            var result = Assert.Single(results);
            Assert.NotNull(result.Exception);
            Assert.Null(result.ResultArray);
        }
    }
}
