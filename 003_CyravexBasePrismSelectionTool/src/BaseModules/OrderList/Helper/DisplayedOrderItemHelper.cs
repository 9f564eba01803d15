/*
 * Builds a DataTable of the order list grid for export by copying the grid through the clipboard
 * and parsing the copied text. The caller-supplied OrderListContent delegate provides the grid,
 * and GetOrderListContentForExport checks what it returns. ConvertToDataTableProtected retries the
 * clipboard work, and ConvertToDataTable selects and copies all cells, repairs line breaks inside
 * cells, and splits the text into rows and cells. Those cells fill columns named after the visible
 * headers, and grouped views get an extra header row per group. The delegate and the
 * OrderListContentChanged event are static shared state that CleanProperties resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper
{
    /// <summary>
    ///     Helper Class for clipboard stuff
    /// </summary>
    public static class DisplayedOrderItemHelper
    {
        /// <summary>
        /// Marker written in place of line breaks inside a cell while the copied text is split into
        /// rows; ConvertBackSubLines turns it back into "\r\n" afterwards.
        /// </summary>
        public const string SubLineSeperator = "##SUBLINEBREAK##";

        /// <summary>
        /// Set by the owner of the grid and called on each export, so it returns whichever grid is
        /// current; only a WPF DataGrid result is exported.
        /// </summary>
        public static Func<object> OrderListContent { get; set; } = null;
        
        /// <summary>
        /// Clears the delegate and every event subscriber; exports then return an empty table until
        /// the delegate is set again.
        /// </summary>
        public static void CleanProperties()
        {
            OrderListContent = null;
            OrderListContentChanged = null;
        }

        /// <summary>
        ///     Converts back all sublines to '\r\n'.
        /// </summary>
        /// <param name="twoDimensonArray">
        ///     two-dimension <see cref="IList{T}" /> of <see cref="List{List}" /> filled with
        ///     <see cref="string" />
        /// </param>
        private static void ConvertBackSubLines(IEnumerable<List<string>> twoDimensonArray)
        {
            // Runs after the text has been split into rows, so the restored line breaks stay
            // inside their cell instead of starting new rows.
            foreach (List<string> list in twoDimensonArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Contains(SubLineSeperator))
                    {
                        list[i] = list[i].Replace(SubLineSeperator, "\r\n");
                    }
                }
            }
        }


        /// <summary>
        ///     Converts a tab separated copy text to a two-dimension list of cell texts.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>A two-dimension <see cref="IList{List}" /> list with all text.</returns>
        private static IList<List<string>> ConvertCsvTo2DArray(string input)
        {
            // Each input line becomes one row of cells; row 0 holds the copied header texts.
            List<List<string>> outList = new List<List<string>>();
            using (StringReader sr = new StringReader(input))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    outList.Add(SplitExcelRow(line).ToList());
                }
            }

            return outList;
        }


        /// <summary>
        ///     Converts a <see cref="DataGrid" /> with ample copied content into a valid <see cref="DataTable" />
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <returns>
        ///     <see cref="DataTable" />
        /// </returns>
        private static DataTable ConvertToDataTable(DataGrid dataGrid)
        {
            if (dataGrid == null || dataGrid.ItemsSource == null)
            {
                return new DataTable();
            }

            DataTable newDataTable = new DataTable();
            CreateColumnsForHeaderTexts(dataGrid, newDataTable);
            // Selecting every cell and running the Copy command puts the whole grid on the
            // clipboard, replacing whatever the clipboard held; the selection is cleared again
            // only on the path that reaches UnselectAllCells.
            dataGrid.SelectAllCells();
            Clipboard.Clear();
            ApplicationCommands.Copy.Execute(null, dataGrid);
            IDataObject clipboardDataObject = Clipboard.GetDataObject();
            DataObject newClipboardDataObject = new DataObject();
            if (clipboardDataObject == null)
            {
                return new DataTable();
            }

            // A new data object is filled from every clipboard format: both text formats are
            // rewritten so each grid row is one line, and other non-null formats are copied
            // unchanged.
            foreach (string format in clipboardDataObject.GetFormats())
            {
                if (format.Equals("UnicodeText") || format.Equals("Text"))
                {
                    // Removing the single trailing line break first keeps the split from producing
                    // an empty last row.
                    string input = Regex.Replace((string) clipboardDataObject.GetData(format), "\r\n$", "");
                    string innerTab = FixLineBreaksInRows(input, newDataTable.Columns.Count);
                    // If the repair yields an empty string, the trimmed text is kept as it is.
                    newClipboardDataObject.SetData(format, string.IsNullOrEmpty(innerTab) ? input : innerTab);
                }
                else
                {
                    object data = clipboardDataObject.GetData(format);
                    if (data != null)
                    {
                        newClipboardDataObject.SetData(format, data);
                    }
                }
            }

            object unicode = newClipboardDataObject.GetData(DataFormats.UnicodeText);
            if (unicode == null)
            {
                return new DataTable();
            }

            // Row 0 of the array is the header line, so a count of 1 means no data rows were
            // copied and an empty table is returned.
            IList<List<string>> twoDimensonArray = ConvertCsvTo2DArray(FilterSubLines(unicode.ToString()));
            if (twoDimensonArray.Count() == 1)
            {
                return new DataTable();
            }

            ConvertBackSubLines(twoDimensonArray);
            dataGrid.UnselectAllCells();
            if (dataGrid.ItemsSource is ListCollectionView)
            {
                ListCollectionView view = dataGrid.ItemsSource as ListCollectionView;
                if (view.Groups == null || !view.Groups.Any())
                {
                    FillDataTable(dataGrid, newDataTable, twoDimensonArray);
                    return newDataTable;
                }

                // Starts at 1 to skip the header row. Each group first gets a row holding the
                // group name and its summed article count, e.g. "Tools (7)" for items counting 3
                // and 4. The group's items then take the next copied rows in order, which relies
                // on the clipboard rows following the group order.
                int tableRow = 1;
                foreach (object groupObject in view.Groups)
                {
                    CollectionViewGroup group = groupObject as CollectionViewGroup;
                    if (group != null)
                    {
                        DataRow newRow = newDataTable.NewRow();
                        newRow.ItemArray = new object[]
                        {
                            ArticleHelper.ConvertSeparatorCharacter(group.Name.ToString()) + " (" + GetAllItemCount(group.Items) + ")"
                        };
                        newDataTable.Rows.Add(newRow);
                        foreach (object item in group.Items)
                        {
                            DataRow dataRow = newDataTable.NewRow();
                            dataRow.ItemArray = new List<object>(twoDimensonArray[tableRow]).ToArray();
                            newDataTable.Rows.Add(dataRow);
                            tableRow++;
                        }
                    }
                }
            }
            else
            {
                if (dataGrid.ItemsSource != null)
                {
                    FillDataTable(dataGrid, newDataTable, twoDimensonArray);
                }
            }

            return newDataTable;
        }

        private static DataTable ConvertToDataTableProtected(object orderListContent)
        {
            // Clipboard calls raise COMException when the clipboard cannot be opened. Each failure
            // waits 500 ms and retries, up to 25 attempts (about 12.5 seconds), after which a
            // warning is logged and an empty table returned. Other exceptions are not caught here.
            int retryCount = 0;
            while (retryCount < 25)
            {
                try
                {
                    return ConvertToDataTable(orderListContent as DataGrid);
                }
                catch (COMException comEx)
                {
                    Logger().Info($"Clipboard access denied - retrying ({++retryCount}/{25})..", comEx);
                    Thread.Sleep(500);
                    if (retryCount >= 25)
                    {
                        Logger().Warning($"Export error: {comEx.Message}", comEx);
                        break;
                    }
                }
            }

            return new DataTable();
        }

        private static void CreateColumnsForHeaderTexts(DataGrid dataGrid, DataTable newDataTable)
        {
            foreach (DataGridColumn dataGridColumn in dataGrid.Columns)
            {
                // Empty or missing headers become a single space, because DataTable would otherwise
                // name the column itself.
                string text = dataGridColumn.Header?.ToString();
                if (string.IsNullOrEmpty(text))
                {
                    text = " ";
                }

                // Only visible columns get a DataColumn, so the table's column count is the number
                // of visible columns, which FixLineBreaksInRows uses as the expected cell count.
                if (dataGridColumn.Visibility == Visibility.Visible)
                {
                    DataColumn column = new DataColumn(ArticleHelper.ConvertSeparatorCharacter(text));
                    newDataTable.Columns.Add(column);
                }
            }
        }

        private static void FillDataTable(DataGrid dataGrid, DataTable dataTable,
            IList<List<string>> twoDimensonArray)
        {
            IEnumerable items = dataGrid.ItemsSource;
            // Starts at 1 to skip the header row; the n-th item of ItemsSource takes copied row n,
            // so copied rows and items must match one to one.
            int tableRow = 1;
            foreach (object item in items)
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow.ItemArray = new List<object>(twoDimensonArray[tableRow]).ToArray();
                dataTable.Rows.Add(dataRow);
                tableRow++;
            }
        }

        private static string FilterSubLines(string dataGridContent)
        {
            if (string.IsNullOrEmpty(dataGridContent))
            {
                return null;
            }

            // Walks the text one character at a time, looking for a comma directly followed by a
            // quote; everything up to the next quote-comma pair is treated as one quoted cell.
            List<Tuple<string, string>> textToReplace = new List<Tuple<string, string>>();
            string[] dataArray =
                dataGridContent.Select(c => c.ToString(CultureInfo.InvariantCulture)).ToArray();
            for (int outerIndex = 0; outerIndex < dataArray.Length; outerIndex++)
            {
                if (outerIndex == dataArray.Length - 1)
                {
                    break;
                }

                if (dataArray[outerIndex] == "," && dataArray[outerIndex + 1] == "\"")
                {
                    int innerTabEnd = dataGridContent.IndexOf("\",", outerIndex + 1, StringComparison.Ordinal);
                    if (innerTabEnd < 0)
                    {
                        // Without a closing quote-comma pair, scanning stops and only spans found
                        // so far are replaced.
                        break;
                    }

                    // The span runs from the comma to just before the closing quote-comma, and
                    // scanning resumes there. Only spans containing "\r\n" are recorded, e.g.
                    // ,"a\r\nb", becomes ,"a##SUBLINEBREAK##b",.
                    string innerTab = dataGridContent.Substring(outerIndex, innerTabEnd - outerIndex);
                    outerIndex = innerTabEnd;
                    if (innerTab.Contains("\r\n"))
                    {
                        string replaceText = innerTab.Replace("\r\n", SubLineSeperator);
                        textToReplace.Add(new Tuple<string, string>(innerTab, replaceText));
                    }
                }
            }

            // Each recorded span is replaced throughout the whole text, in the order found.
            return textToReplace.Aggregate(dataGridContent,
                (current, replaceText) => current.Replace(replaceText.Item1, replaceText.Item2));
        }

        private static string FixLineBreaksInRows(string transformedString, int expectedColumnCount)
        {
            // Empty lines are dropped by the split.
            List<string> inputRows =
                transformedString.Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries).ToList();
            StringBuilder resultBuilder = new StringBuilder();
            for (int index = 0; index < inputRows.Count; index++)
            {
                string inputRow = inputRows[index];
                // A row with fewer than expectedColumnCount - 1 tabs is incomplete, so following
                // lines are appended with "; " until it has enough; e.g. with 3 columns, "a\tb"
                // and "c\td" merge into "a\tb; c\td".
                while (inputRow.Count(c => c == '\t') < expectedColumnCount - 1)
                {
                    inputRow = $"{inputRow}; {inputRows[++index]}";
                }

                // Each repaired row ends with "\r\n", so the result again ends in a line break.
                resultBuilder.AppendFormat("{0}\r\n", inputRow);
            }

            return resultBuilder.ToString();
        }


        private static int GetAllItemCount(IEnumerable<object> items)
        {
            int allArticleCount = 0;
            foreach (object item in items)
            {
                try
                {
                    // AllArticleCount is read through dynamic binding, so any item type with that
                    // member counts; an item that lacks it, or whose value cannot be added, is
                    // logged and adds nothing.
                    allArticleCount += ((dynamic) item).AllArticleCount;
                }
                catch (Exception ex)
                {
                    Logger().Error(new Exception("Error while accessing AllArticleCount", ex), typeof(DisplayedOrderItemHelper));
                }
            }

            return allArticleCount;
        }

        /// <summary>
        ///     Gets the order list content as a <see cref="DataTable" /> to be exported.
        /// </summary>
        /// <returns>Content from OrderList</returns>
        public static DataTable GetOrderListContentForExport()
        {
            if (OrderListContent == null)
            {
                Logger().Warning("No OrderListContent delegate set", typeof(DisplayedOrderItemHelper));
                return new DataTable();
            }

            object orderListContent = OrderListContent();
            if (orderListContent == null)
            {
                Logger().Warning("No orderListContent returned", typeof(DisplayedOrderItemHelper));
                return new DataTable();
            }

            if (!(orderListContent is DataGrid))
            {
                Logger().Warning("Object orderListContent is not a DataGrid", typeof(DisplayedOrderItemHelper));
                return new DataTable();
            }

            // By this point the delegate has returned a WPF DataGrid.
            return ConvertToDataTableProtected(orderListContent);
        }

        /// <summary>
        ///     Determines whether a orderList has content (is not empty)
        /// </summary>
        /// <returns></returns>
        public static bool HasOrderListContent()
        {
            if (OrderListContent == null)
            {
                return false;
            }

            // Content counts only when the delegate returns a C1DataGrid with at least one row;
            // any other return gives false.
            C1.WPF.DataGrid.C1DataGrid dataGrid = OrderListContent() as C1.WPF.DataGrid.C1DataGrid;
            if (dataGrid?.Rows == null)
            {
                return false;
            }

            return dataGrid.Rows.Count() > 0;
        }


        /// <summary>
        ///     Gets the logger.
        /// </summary>
        private static ILogger Logger()
        {
            // Resolved from the service locator on every call instead of being cached.
            return ServiceLocator.Current.GetInstance<ILogger>();
        }

        /// <summary>
        ///     Publishes OrderListContent changed event.
        /// </summary>
        public static void PublishOrderListContentChanged()
        {
            // Subscribers run synchronously on the calling thread; with none attached, nothing
            // happens.
            OrderListContentChanged?.Invoke();
        }


        /// <summary>
        ///     Splits a string with tabs and '"' into its excel cells.
        /// </summary>
        /// <param name="value">The value.</param>
        private static IEnumerable<string> SplitExcelRow(string value)
        {
            // Cells are split at every tab, trimmed and passed through
            // ArticleHelper.ConvertSeparatorCharacter; e.g. "a \tb\t" yields the trimmed cells
            // "a", "b" and "" before conversion.
            int start = 0;
            for (int i = 0; i < value.Length; i++)
            {
                switch (value[i])
                {
                    case '\t':
                        yield return ArticleHelper.ConvertSeparatorCharacter(value.Substring(start, i - start).Trim());
                        start = i + 1;
                        break;
                    case '"':
                        break;
                }
            }

            // The text after the last tab is always returned, so a row with n tabs gives n + 1
            // cells.
            yield return ArticleHelper.ConvertSeparatorCharacter(value.Substring(start, value.Length - start).Trim());
        }

        /// <summary>
        /// Fires when <see cref="PublishOrderListContentChanged"/> was invoked.
        /// </summary>
        public static event Action OrderListContentChanged;
    }
}
