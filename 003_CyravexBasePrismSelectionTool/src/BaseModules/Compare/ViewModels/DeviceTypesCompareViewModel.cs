/*
 * Builds and maintains a technical comparison table for one device family: the first column holds
 * one row header per compare property, and each further column holds the values of one compared
 * item. Refresh adds or removes item columns. The property rows are loaded from the product
 * service on the first add, and the values are loaded for each new item. The raw table lives in
 * _compareItems, and every read through CompareItems passes a search filter whose result is cached
 * until the table or the search text changes. A difference view drops rows whose values match
 * across all items, and commands export the shown table to the clipboard, write it to a PDF, or
 * pass a selected device to the constructor's callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI;
using Cyravex.Base.Printing;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Data;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.ViewModels
{
    /// <summary>
    /// This is a view model of technical sub compare items.
    /// </summary>
    internal class DeviceTypesCompareViewModel : ViewModelBase, ITechnicalCompareArea, IDisposable
    {
        #region Private Variables

        private IClipboard _clipboard;

        /// <summary>
        /// Row headers in the order of the first column's rows; GetIndexOfCriteria and the product
        /// query in AddCompareItem both rely on this list.
        /// </summary>
        private ObservableCollection<DeviceTypeTechnicalCompareRowHeader> _compareCriteria;
        /// <summary>
        /// Unfiltered table. Column 0 holds row headers, and each later column is named after one
        /// compared item and holds its cells. Null means no comparison is open.
        /// </summary>
        private DataTable _compareItems;
        private DeviceFamily _deviceFamily;
        private IDialogService _dialogService;
        /// <summary>
        /// Cached result of the search filter. It is cleared whenever the table or the search text
        /// changes, so the next read of CompareItems recomputes it.
        /// </summary>
        private DataTable _filteredDataTable;
        private IInfoWaitingPopUpService _infoPopUpService;
        private ILogger _logger;
        private IPrintingService _printService;
        private IProductService _productService;
        private string _searchText;
        private bool _showCompareItemsDifference;
        private IStatisticsService _statisticsService;
        private ITextProvider<string> _textProvider;

        #endregion Private Variables

        #region Constructors

        /// <summary>
        /// The first DeviceFamily found among additionalInfos picks the compare properties; other
        /// entries are ignored. A null list or one without a family throws.
        /// </summary>
        public DeviceTypesCompareViewModel(IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            ItemSelectedAction = itemSelectedAction;
            if (additionalInfos == null)
            {
                throw new ArgumentNullException("additionalInfos");
            }
            var enumerable = additionalInfos.ToList();
            _deviceFamily = enumerable.OfType<DeviceFamily>().FirstOrDefault();
            if (null == _deviceFamily)
            {
                throw new ArgumentException("device family is not set in parameter 'additionalInfos'");
            }
            RegistCommands();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the Can show compare items difference.
        /// </summary>
        /// <value>
        /// Can show compare items difference.
        /// </value>
        public bool CanShowCompareItemsDifference
        {
            get
            {
                // Column 0 is the row header, so the check needs at least two item columns, for
                // example header plus two devices makes 3 columns.
                if (null == CompareItems)
                {
                    return false;
                }
                return CompareItems.Columns.Count > 2;
            }
        }

        /// <summary>
        /// Gets the Clipboard.
        /// </summary>
        /// <value>
        /// Clipboard.
        /// </value>
        public IClipboard Clipboard
        {
            get
            {
                return _clipboard ?? (_clipboard = ServiceLocator.Current.GetInstance<IClipboard>());
            }
        }

        /// <summary>
        /// Gets the Compare criteria.
        /// </summary>
        /// <value>
        /// Compare criteria.
        /// </value>
        public ObservableCollection<DeviceTypeTechnicalCompareRowHeader> CompareCriteria
        {
            get
            {
                return _compareCriteria ?? (_compareCriteria = new ObservableCollection<DeviceTypeTechnicalCompareRowHeader>());
            }
        }

        /// <summary>
        /// Gets or sets the Compare items.
        /// </summary>
        /// <value>
        /// Compare items.
        /// </value>
        public DataTable CompareItems
        {
            get
            {
                // Reads go through the filter cache, so callers see only rows matching SearchText.
                // Code that must change the real table uses _compareItems instead.
                return GetFilteredDataTable(_compareItems);
            }
            set
            {
                // Clearing the cache before the notifications makes bound views read the filter
                // result of the new table, not the old one.
                _compareItems = value;
                _filteredDataTable = null;
                RaisePropertyChanged(() => CompareItems);
                RaisePropertyChanged(() => CanShowCompareItemsDifference);
                RaisePropertyChanged(() => CompareItemsDifferenceValues);
            }
        }

        /// <summary>
        /// Gets the Compare items difference values.
        /// </summary>
        /// <value>
        /// Compare items difference values.
        /// </value>
        public DataTable CompareItemsDifferenceValues
        {
            get
            {
                // Built fresh from the filtered table on every read, so the result follows both
                // the search text and the table contents.
                if (null == CompareItems || CompareItems.Rows.Count < 1)
                {
                    return null;
                }
                var compareItemsDifference = CompareItems.Copy();
                // With only the header column there are no values to compare, so the copy is
                // returned as is.
                if (compareItemsDifference.Columns.Count == 1)
                {
                    return compareItemsDifference;
                }
                var deletes = new List<int>();
                for (var row = 0; row < CompareItems.Rows.Count; row++)
                {
                    var noDifference = false;
                    var firstdataRowValue = (CompareItems.Rows[row][1] as DeviceTypeTechnicalCompareCell)?.CellValue;
                    // With a single item column noDifference stays false, so no row is dropped and
                    // all rows are shown. Comparison uses the cell's CellValue against the first
                    // item's value, e.g. "230" and "230" match, "230" and "400" do not.
                    if (CompareItems.Columns.Count > 2)
                    {
                        noDifference = true;
                        for (var col = 2; col < CompareItems.Columns.Count; col++)
                        {
                            var secDataRowValue = (CompareItems.Rows[row][col] as DeviceTypeTechnicalCompareCell)?.CellValue;
                            if (firstdataRowValue != secDataRowValue)
                            {
                                noDifference = false;
                                break;
                            }
                        }
                    }
                    if (noDifference)
                    {
                        deletes.Add(row);
                    }
                }
                // Deleting in descending index order keeps the indices of rows still to be deleted
                // valid if a deletion shifts later rows. Indices come from CompareItems and apply
                // to the copy because Copy keeps row order.
                deletes.Reverse();
                foreach (var delete in deletes)
                {
                    compareItemsDifference.Rows[delete].Delete();
                }
                // When every row matches, one blank row is added so the view and the PDF still get
                // a table with a row rather than an empty one.
                if (0 == compareItemsDifference.Rows.Count)
                {
                    var emptyRow = compareItemsDifference.NewRow();
                    compareItemsDifference.Rows.Add(emptyRow);
                }
                return compareItemsDifference;
            }
        }

        /// <summary>
        /// Gets or sets the Create pdf command.
        /// </summary>
        /// <value>
        /// Create pdf command.
        /// </value>
        public DelegateCommand CreatePdfCommand { get; private set; }

        /// <summary>
        /// Gets the Dialog service.
        /// </summary>
        /// <value>
        /// Dialog service.
        /// </value>
        public IDialogService DialogService
        {
            get
            {
                return _dialogService ?? (_dialogService = ServiceLocator.Current.GetInstance<IDialogService>());
            }
        }

        /// <summary>
        /// Gets or sets the Export clipboard command.
        /// </summary>
        /// <value>
        /// Export clipboard command.
        /// </value>
        public DelegateCommand ExportClipboardCommand { get; set; }

        /// <summary>
        /// Gets the Info pop up service.
        /// </summary>
        /// <value>
        /// Info pop up service.
        /// </value>
        public IInfoWaitingPopUpService InfoPopUpService
        {
            get
            {
                return _infoPopUpService ?? (_infoPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>());
            }
        }

        /// <summary>
        /// Gets or sets the Item selected action.
        /// </summary>
        /// <value>
        /// Item selected action.
        /// </value>
        public Action<string> ItemSelectedAction { get; set; }

        /// <summary>
        /// Gets the Logger.
        /// </summary>
        /// <value>
        /// Logger.
        /// </value>
        public ILogger Logger
        {
            get
            {
                return _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>());
            }
        }

        /// <summary>
        /// Gets the Print service.
        /// </summary>
        /// <value>
        /// Print service.
        /// </value>
        public IPrintingService PrintService
        {
            get
            {
                return _printService ?? (_printService = ServiceLocator.Current.GetInstance<IPrintingService>());
            }
        }

        /// <summary>
        /// Gets the Product service.
        /// </summary>
        /// <value>
        /// Product service.
        /// </value>
        public IProductService ProductService
        {
            get
            {
                return _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());
            }
        }

        /// <summary>
        /// Gets or sets the Search text.
        /// </summary>
        /// <value>
        /// Search text.
        /// </value>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Setting the same text again does nothing, so no statistics event is recorded and
                // no refilter happens.
                if (value == _searchText)
                {
                    return;
                }
                _searchText = value;
                _filteredDataTable = null;
                // Each change of the search text is recorded as a statistics event carrying the
                // new text under the key "SearchInput".
                var keyValuePair = new KeyValuePair<string, string>("SearchInput", _searchText);
                StatisticsService.RecordAsync(StatisticsEventIds.ProductSearchEditProduct, keyValuePair);
                RaisePropertyChanged(() => SearchText);
                RaisePropertyChanged(() => CompareItems);
                RaisePropertyChanged(() => CompareItemsDifferenceValues);
            }
        }

        /// <summary>
        /// Gets or sets the Select device command.
        /// </summary>
        /// <value>
        /// Select device command.
        /// </value>
        public DelegateCommand<string> SelectDeviceCommand { get; set; }

        /// <summary>
        /// Gets or sets the Show compare items difference.
        /// </summary>
        /// <value>
        /// Show compare items difference.
        /// </value>
        public bool ShowCompareItemsDifference
        {
            get
            {
                return _showCompareItemsDifference;
            }
            set
            {
                // This flag picks which table GetPrintData, the PDF command and the clipboard
                // export use: the difference view or the full filtered table.
                _showCompareItemsDifference = value;
                RaisePropertyChanged(() => ShowCompareItemsDifference);
            }
        }

        /// <summary>
        /// Gets the Statistics service.
        /// </summary>
        /// <value>
        /// Statistics service.
        /// </value>
        public IStatisticsService StatisticsService
        {
            get
            {
                return _statisticsService ?? (_statisticsService = ServiceLocator.Current.GetInstance<IStatisticsService>());
            }
        }

        /// <summary>
        /// Gets the Text provider.
        /// </summary>
        /// <value>
        /// Text provider.
        /// </value>
        public ITextProvider<string> TextProvider
        {
            get
            {
                return _textProvider ?? (_textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>());
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void AddCompareItem(string compareItem)
        {
            // Null or empty item names are skipped.
            if (string.IsNullOrEmpty(compareItem))
            {
                return;
            }
            // On the first add the row-header table is built from the family's compare properties,
            // which assigns CompareItems.
            if (null == CompareItems || 0 == CompareItems.Columns.Count)
            {
                CreateCompareFrameTable();
            }

            // Works on the unfiltered table so that the new column is added to every row, not only
            // to rows matching the search. If the frame could not be built (no compare
            // properties), it starts from an empty table.
            var tempDataTable = _compareItems ?? new DataTable();

            _compareItems = null;

            var dataColumn = new DataColumn(compareItem, typeof(DeviceTypeTechnicalCompareCell));

            // An item already present is not added twice. The table is only reassigned, which
            // clears the filter cache and raises change notifications.
            if (tempDataTable.Columns.Cast<DataColumn>().Any(column => column.ColumnName == compareItem))
            {
                CompareItems = tempDataTable;
                return;
            }

            tempDataTable.Columns.Add(dataColumn);
            // Queries values of this one item, restricted to the keys of the current row headers.
            var propertiesFromIdentifiables = ProductService.GetPropertiesFromIdentifiables(new[] { compareItem }, CompareCriteria.Select(item => item.ComparePropertyKey));

            // oldIndex remembers the row filled by the previous pair. It starts at -10, which
            // matches no row index and not the -1 miss value. Consecutive pairs for the same key
            // are joined: (Voltage, 230) then (Voltage, 400) give "230, 400". A repeat of a key
            // after a different key replaces the cell instead.
            var oldIndex = -10;
            foreach (var pair in propertiesFromIdentifiables)
            {
                var indexOfCriteria = GetIndexOfCriteria(tempDataTable, pair.Key);
                if (-1 != indexOfCriteria)
                {
                    if (oldIndex == indexOfCriteria)
                    {
                        ((DeviceTypeTechnicalCompareCell)tempDataTable.Rows[indexOfCriteria][compareItem]).CellValue += ", " + pair.Value;
                    }
                    else
                    {
                        tempDataTable.Rows[indexOfCriteria][compareItem] = new DeviceTypeTechnicalCompareCell(pair.Value.AsString(), "DefaultType");
                    }
                    oldIndex = indexOfCriteria;
                }
            }

            // Reassigning the mutated table clears the filter cache and notifies the view of the
            // new column.
            CompareItems = tempDataTable;
        }

        private DataTable CalculateFilteredItems(DataTable compareItems)
        {
            // With no search text the same instance is returned, not a copy, so changes to it
            // affect the stored table.
            if (string.IsNullOrEmpty(SearchText))
            {
                return compareItems;
            }
            if (null == compareItems)
            {
                return new DataTable();
            }
            // Filtering works on a copy so the stored table keeps all rows. A row is dropped when
            // its header text, compared case-insensitively, does not contain the search text, e.g.
            // "volt" keeps a "Voltage" row. Rows whose first cell is not a row header are kept.
            var dataTable = compareItems.Copy();
            var deletes = new List<DataRow>();

            foreach (DataRow row in dataTable.Rows)
            {
                var device = row.ItemArray.First() as DeviceTypeTechnicalCompareRowHeader;
                if (device != null && !device.ToString().ToLower().Contains(SearchText.ToLower()))
                {
                    deletes.Add(row);
                }
            }
            foreach (var delete in deletes)
            {
                dataTable.Rows.Remove(delete);
            }
            // AcceptChanges marks the remaining rows as unchanged in the returned copy.
            dataTable.AcceptChanges();
            return dataTable;
        }

        private void CreateCompareFrameTable()
        {
            // Clears and resets earlier headers so that rebuilding the frame does not duplicate
            // rows.
            ResetCompareCriteria();
            var compareCriteria = ProductService.GetCompareProperties(_deviceFamily.Name);
            // When the family has no compare properties, the criteria stay empty and CompareItems
            // is left unchanged.
            if (null == compareCriteria)
            {
                return;
            }
            foreach (var propertyKey in compareCriteria)
            {
                var newItem = new DeviceTypeTechnicalCompareRowHeader(propertyKey);
                CompareCriteria.Add(newItem);
            }
            var tempDataTable = new DataTable();
            var dataColumn = new DataColumn("Eigenschaften", typeof(DeviceTypeTechnicalCompareRowHeader));
            tempDataTable.Columns.Add(dataColumn);
            var row = 0;
            // One row per criterion, in list order, so a row index equals the criterion's position
            // in CompareCriteria.
            foreach (var compareCriteriumItem in CompareCriteria)
            {
                var dataRow = tempDataTable.NewRow();
                tempDataTable.Rows.Add(dataRow);
                tempDataTable.Rows[row][dataColumn.ColumnName] = compareCriteriumItem;
                row++;
            }
            CompareItems = tempDataTable;
        }

        #endregion Private Methods

        #region IDisposable Members

        public override void Dispose()
        {
            // Services are dropped so they are resolved again through the locator if touched
            // later. The table rows are cleared before the table is released.
            base.Dispose();
            _textProvider = null;
            _clipboard = null;
            _productService = null;
            _deviceFamily = null;
            _printService = null;
            _dialogService = null;
            _infoPopUpService = null;
            _logger = null;
            UnregistCommands();
            if (null != CompareItems && CompareItems.Rows.Count > 0)
            {
                CompareItems.Clear();
            }
            CompareItems = null;
            _compareCriteria = null;
        }

        #endregion IDisposable Members

        #region ITechnicalCompareArea Members

        /// <summary>
        /// Once a result is cached, later calls return it whatever table is passed in. Only the
        /// setters of CompareItems and SearchText clear the cache. A null result is not kept as a
        /// cache, so it is recomputed on each call.
        /// </summary>
        public DataTable GetFilteredDataTable(DataTable compareItems)
        {
            return _filteredDataTable ?? (_filteredDataTable = CalculateFilteredItems(compareItems));
        }

        private static int GetIndexOfCriteria(DataTable tempDataTable, string criteria)
        {
            // Counts only rows whose first cell is a row header. The result is the position among
            // header rows, which equals the row index in a table built by CreateCompareFrameTable.
            // Returns -1 when no header has the key.
            var criteriaCol = tempDataTable.Columns[0];
            var index = 0;
            foreach (DataRow row in tempDataTable.Rows)
            {
                if (row[criteriaCol] is DeviceTypeTechnicalCompareRowHeader)
                {
                    if (((DeviceTypeTechnicalCompareRowHeader)row[criteriaCol]).ComparePropertyKey == criteria)
                    {
                        return index;
                    }
                    index++;
                }
            }
            return -1;
        }

        public object GetPrintData(PrintTypes printType, params object[] business)
        {
            // Ignores both parameters. The tuple holds the difference flag and the table it
            // selects.
            return new Tuple<bool, DataTable>(ShowCompareItemsDifference, ShowCompareItemsDifference ? CompareItemsDifferenceValues : CompareItems);
        }

        private bool OnCreatePdfCommandCanExecute()
        {
            // The PDF command is enabled only while the visible, filtered table has at least one
            // row.
            return null != CompareItems && CompareItems.Rows.Count > 0;
        }

        private void OnCreatePdfCommandExecute()
        {
            var fileDialog = DialogService.CreateSaveFileDialog("pdf", string.Empty);
            fileDialog.ShowDialog();
            // An empty file name is treated as a cancelled dialog and nothing is printed.
            if (string.IsNullOrEmpty(fileDialog.FileName))
            {
                return;
            }

            // The waiting pop-up is started before the try block, and the finally block stops it
            // on success and on any caught exception.
            InfoPopUpService.StartWaitingPopUp("ArticleComparer.Titel", TextProvider, null);
            try
            {
                var printOptions = new PrintOptions { TargetPath = fileDialog.FileName, TargetFormat = PrintFormats.Pdf };

                var headerCaption = TextProvider.GetText("Comparer.Header");

                var comparePrintData = ComparePrintHelper.CreateTechnicalComparisonData(ShowCompareItemsDifference ? CompareItemsDifferenceValues : CompareItems, headerCaption);
                // The report template is loaded from a fixed path under the data folder. The print
                // data is passed under the name "CompareData".
                var reportPath = ConfigurationHelper.DataFolderPath + @"BaseModules\Compare.Modern\Printing\Templates\CompareTemplate.mrt";
                var data = new PrintData(comparePrintData, "CompareData", reportPath);
                PrintService.Manager.Print(printOptions, data);

                // Opening the written PDF has its own handler, so a failure to launch a viewer is
                // logged on its own and does not count as a print failure.
                try
                {
                    if (!string.IsNullOrEmpty(printOptions.TargetPath) && printOptions.TargetFormat == PrintFormats.Pdf)
                    {
                        Process.Start(printOptions.TargetPath);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, typeof(IPrintingService).FullName);
                }
            }
            catch (IOException exception)
            {
                Logger.Error(exception, this);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, this);
            }
            finally
            {
                InfoPopUpService.StopWaitingPopUp();
            }
        }

        private void OnExportClipboardCommandExecute()
        {
            // Copies the table selected by ShowCompareItemsDifference as CSV text, using the
            // filtered view rather than the full table.
            Clipboard?.SetData(ClipboardFormat.Text, ShowCompareItemsDifference ? CompareItemsDifferenceValues.ToCsv(true) : CompareItems.ToCsv(true));
        }

        private bool OnExportClipboardCommandCanExecute()
        {
            return true;
        }

        private bool OnSelectDeviceCommandCanExecute(string selectedDevice)
        {
            // Selection is enabled only for a non-empty device identifier, which is then passed to
            // ItemSelectedAction.
            return !string.IsNullOrEmpty(selectedDevice);
        }

        private void OnSelectDeviceCommandExecute(string selectedDevice)
        {
            ItemSelectedAction(selectedDevice);
        }

        /// <summary>
        /// Called from the constructor, so the commands exist before any binding reads them.
        /// </summary>
        private void RegistCommands()
        {
            ExportClipboardCommand = new DelegateCommand(OnExportClipboardCommandExecute, OnExportClipboardCommandCanExecute);
            SelectDeviceCommand = new DelegateCommand<string>(OnSelectDeviceCommandExecute, OnSelectDeviceCommandCanExecute);
            CreatePdfCommand = new DelegateCommand(OnCreatePdfCommandExecute, OnCreatePdfCommandCanExecute);
        }

        public void Refresh(List<string> addCompareItems, List<string> removeCompareItems, bool resetAll = false, bool ignoreProductGroups = false)
        {
            // A full reset drops the whole table and ignores both lists. The next add rebuilds the
            // row headers.
            if (resetAll)
            {
                RemoveCompareItems();
                return;
            }
            // Both lists must be non-null because Any throws on null. Adds run before removals, so
            // an item in both lists ends up removed.
            if (addCompareItems.Any())
            {
                addCompareItems.ForEach(AddCompareItem);
            }
            if (removeCompareItems.Any())
            {
                removeCompareItems.ForEach(RemoveCompareItem);
                // When removals leave only the header column, the table is dropped entirely rather
                // than kept as an empty frame.
                if (CompareItems.Columns.Count == 1)
                {
                    RemoveCompareItems();
                }
            }
        }

        #endregion ITechnicalCompareArea Members

        #region Private Methods

        private void RemoveCompareItem(string compareItem)
        {
            // The column is found on the filtered table but removed by name from _compareItems.
            // This works because the filter copy keeps the schema. An unknown name is a no-op.
            var colToRemove = CompareItems.Columns.Cast<DataColumn>().FirstOrDefault(column => column.ColumnName == compareItem);

            if (null == colToRemove)
            {
                return;
            }
            var compareItems = _compareItems;

            _compareItems = null;

            compareItems.Columns.Remove(colToRemove.ColumnName);

            // Reassigning clears the filter cache and notifies the view of the removed column.
            CompareItems = compareItems;
        }

        private void RemoveCompareItems()
        {
            // Goes through the setter so the cache is cleared and the views are notified of an
            // empty comparison.
            CompareItems = null;
        }

        public void ResetCompareCriteria()
        {
            // Each header is reset before the list is cleared, and the next frame build creates
            // fresh headers.
            foreach (var item in CompareCriteria)
            {
                item.Reset();
            }
            CompareCriteria.Clear();
        }

        private void UnregistCommands()
        {
            ExportClipboardCommand = null;
            CreatePdfCommand = null;
        }

        #endregion Private Methods
    }
}
