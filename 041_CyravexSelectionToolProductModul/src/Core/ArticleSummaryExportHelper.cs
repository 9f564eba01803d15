using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Cyravex.Graph;
using Cyravex.IO.Excel;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Clipboard;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    public static class ArticleSummaryExportHelper
    {
        #region Private Fields

        /// <summary>
        /// Number of spaces per nesting level in the exported name column.
        /// </summary>
        private const int IndentSpacing = 3;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Access to the excel file service
        /// </summary>
        public static IExcelFile ExcelFile => ServiceLocator.Current.GetInstance<IExcelFile>();

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Creates a data table out of the current summaryItems.
        /// </summary>
        /// <param name="summaryItems"></param>
        /// <returns></returns>
        private static DataTable CalculateDataTableFromSummaries(IEnumerable<SummaryItemViewModel> summaryItems)
        {
            // The structure has to exist before filling, because rows are added positionally and
            // must match the five columns.
            var table = CreateArticleSummaryTableStructure();
            FillArticleSummaryTable(table, summaryItems);
            return table;
        }

        /// <summary>
        /// Copy the summary table to the clipboard
        /// </summary>
        /// <param name="table">The table to copy.</param>
        private static void CopyDataTableToClipboard(DataTable table)
        {
            var clipboard = ServiceLocator.Current.GetInstance<IClipboard>();
            // A missing clipboard service leaves the call a silent no-op, so the export just does
            // nothing.
            clipboard?.SetData(ClipboardFormat.Local, table);
        }

        /// <summary>
        /// Create the article summary table with its basic structure (number and name of columns).
        /// </summary>
        /// <returns>The table with 5 columns.</returns>
        private static DataTable CreateArticleSummaryTableStructure()
        {
            // Column names come from localized texts, so exported headers follow the UI language.
            // Two texts that resolve to the same name would make adding the second column throw.
            var nameColumn = ServiceHelper.LocaleText.GetText("MDC.CO.Name");
            var rackColumn = ServiceHelper.LocaleText.GetText("MDC.CO.Rack");
            var slotColumn = ServiceHelper.LocaleText.GetText("MDC.CO.Slot");
            var mlfbColumn = ServiceHelper.LocaleText.GetText("MDC.CO.Mlfb");
            var deviceTagColumn = ServiceHelper.LocaleText.GetText("MDC.ArticleSummary.DeviceTag");
            var articleSummaryTable = new DataTable
            {
                Columns =
                {
                    new DataColumn(nameColumn, typeof(string)),
                    new DataColumn(rackColumn, typeof(string)),
                    new DataColumn(slotColumn, typeof(string)),
                    new DataColumn(mlfbColumn, typeof(string)),
                    new DataColumn(deviceTagColumn, typeof(string))
                }
            };
            return articleSummaryTable;
        }

        /// <summary>
        /// Fill in all information of the selected summaryItem DataRows for the given DataTable.
        /// </summary>
        /// <param name="table">The table to fill in the data into.</param>
        /// <param name="summaryItems">The data to fill the table with.</param>
        private static void FillArticleSummaryTable(DataTable table, IEnumerable<SummaryItemViewModel> summaryItems)
        {
            foreach (var item in summaryItems)
            {
                // Values are passed in column order (name, rack, slot, article number, device
                // tag); changing the column order in CreateArticleSummaryTableStructure requires
                // changing this order too.
                table.Rows.Add(GetIndentedText(item), item.RackName, item.SlotName, item.Mlfb, item.DeviceTag);
            }
        }

        /// <summary>
        /// Returns the technical device name.
        /// </summary>
        /// <param name="summaryItems">The summaries from which the first article entry gets processed to receive the device name.</param>
        /// <returns>Technical name of the device.</returns>
        private static string GetDeviceName(IEnumerable<SummaryItemViewModel> summaryItems)
        {
            // First() throws on an empty collection, so the Excel export needs at least one
            // summary item; only the first item's article decides the device name.
            return ServiceHelper.SolutionGraph.GetDevice(summaryItems.First().Article).Name;
        }

        /// <summary>
        /// Calculates the indented name of a SummaryItemViewModel.
        /// </summary>
        /// <param name="summaryItemViewModel">The SummaryItemViewModel</param>
        /// <returns>The indented name of the SummaryItemViewModel</returns>
        private static string GetIndentedText(SummaryItemViewModel summaryItemViewModel)
        {
            // Example: nesting level 2 gives 3 * 2 = 6 leading spaces before the text; level 0
            // gives none.
            return string.Concat(Enumerable.Repeat(" ", IndentSpacing * summaryItemViewModel.NestingLevel)) + summaryItemViewModel.Text;
        }

        /// <summary>
        /// Method which unsubscribe from the writeFileFinished event.
        /// </summary>
        /// <param name="success">Value indicates if the write methods was successful or not</param>
        private static void OnWriteTableToFileFinished(bool success)
        {
            Console.WriteLine("Fertig.");
            // The handler removes itself so that it does not stay attached to the shared service
            // and fire again on later writes.
            ExcelFile.WriteCompleted -= OnWriteTableToFileFinished;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Exports the current article summary to the clipboard and can be pasted into Excel afterwards.
        /// </summary>
        /// <param name="summaryItems">Observable collection containing the data which will be converted for the excel file</param>
        public static void ExportItemsToClipBoard(ObservableCollection<SummaryItemViewModel> summaryItems)
        {
                CopyDataTableToClipboard(CalculateDataTableFromSummaries(summaryItems));
        }

        /// <summary>
        /// Exports the current article summary into an excel file at the supplied path.
        /// </summary>
        /// <param name="summaryItems">Observable collection containing the data which will be converted for the excel file</param>
        /// <param name="fileName">File name for the excel file</param>
        public static void ExportItemsToExcel(ObservableCollection<SummaryItemViewModel> summaryItems, string fileName)
        {
            var table = CalculateDataTableFromSummaries(summaryItems);
            // The device name becomes the table name, which the Excel service may use as the sheet
            // name.
            table.TableName = GetDeviceName(summaryItems);
            var writeExcelSettings = new WriteExcelSettings(FileType.XLSX, table) { TargetPath = fileName };
            // Subscribing before Write ensures completion is observed even if Write finishes
            // synchronously.
            ExcelFile.WriteCompleted +=  OnWriteTableToFileFinished;
            ExcelFile.Write(writeExcelSettings);
            // The handler is detached right after Write returns. If completion is reported later,
            // it is not observed here, and the handler's own unsubscribe then has nothing to
            // remove.
            ExcelFile.WriteCompleted -=  OnWriteTableToFileFinished;
        }

        #endregion Public Methods
    }
}
