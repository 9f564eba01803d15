using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Services;
using Cyravex.Base.Tasks;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections;
using Cyravex.Data;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.Windows.Clipboard;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.ViewModels
{
    /// <summary>
    /// View model behind the side-by-side technical comparison: column 0 of every table holds the
    /// row headers (TechnicalCompareRowHeader), each further column is one MLFB holding
    /// TechnicalCompareCell values. _internalCompareItems keeps the raw table, CompareItems the
    /// pruned copy shown to the user.
    /// </summary>
    internal class ArticlesCompareViewModel : Cyravex.Windows.Prism.ViewModelBase, ITechnicalCompareArea, IDisposable
    {
        #region private fields

        /// <summary>
        /// The first column header in the result table
        /// </summary>
        private const string FirstColumnHeader = "ArticleComparer.Properties";
        /// <summary>
        /// Enable or disable the group selector function
        /// </summary>
        private readonly bool _groupSelectorEnabled;
        private string _allowedProductGroup;
        private ObservableCollection<ProductGroupViewModel> _availableProductGroups;
        private IClipboard _clipboard;
        private ICommercialService _commercialService;
        /// <summary>
        /// The complete list of compare criterias which will be shown in the result table
        /// </summary>
        private ObservableCollection<TechnicalCompareRowHeader> _compareCriteria;
        private DataTable _compareItems;
        private bool _compareRunning;
        private IDialogService _dialogService;
        private DataTable _filteredDataTable;
        /// <summary>
        /// If true the ProducGroups will be ignored and all selectet mlfbs will be shown in the result table
        /// (mlfbs must be of the same ProductGroup!)
        /// <remarks>can not work together when _groupSelectorEnabled is true</remarks>
        /// </summary>
        private bool _ignoreProductGroups;
        private IInfoWaitingPopUpService _infoPopUpService;
        private string _infoTextId;
        /// <summary>
        /// This table always contains all compare criterias with the corresponding values of all selected items
        /// </summary>
        private DataTable _internalCompareItems;
        private string _searchText;
        private ProductGroupViewModel _selectedProductGroup;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        private List<string> _nonComparableMlfbs = new List<string>();
        /// <summary>
        /// A list with the MLFBs which where selected during running the technical comparer algorithm
        /// </summary>
        private List<string> _reloadMlfbsToComparer = new List<string>();
        private readonly object _reloadLock = new object();
        private readonly object _compareLock = new object();
        private bool _showDifferentItems = true;
        private IPrintingService _printingService;
        private IProductService _productService;
        private TaskScheduler _taskScheduler;
        private ITextProvider<string> _textProvider;
        /// <summary>
        /// The <see cref="StatisticsService"/> is used to store statistics for this module
        /// </summary>
        private IStatisticsService _statisticsService;
        #endregion

        #region costructor
        /// <summary>
        /// Creates a new instance of the ArticlesCompareViewModel
        /// </summary>
        /// <param name="additionalInfos">some additional informations, for example how the module should behave</param>
        /// <param name="itemSelectedAction">The action when pressing F1</param>
        public ArticlesCompareViewModel(IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            ItemSelectedAction = itemSelectedAction;

            if (additionalInfos == null) throw new ArgumentNullException("additionalInfos");

            var additionalInfosEnumerable = additionalInfos.ToList();
            var taskScheduler = additionalInfosEnumerable.FirstOrDefault(item => item is TaskScheduler);
            if (taskScheduler == null) throw new ArgumentException("task scheduler is not set in parameter 'additionalInfos'");
            _taskScheduler = taskScheduler as TaskScheduler;

            // Get comparer options
            if (additionalInfosEnumerable.OfType<TechnicalCompareOptions>().Any(option => option == TechnicalCompareOptions.Groupselector))
                _groupSelectorEnabled = true;
            if (additionalInfosEnumerable.OfType<TechnicalCompareOptions>().Any(option => option == TechnicalCompareOptions.TwoColumns)) FixDataTableColumns = 2;
            else FixDataTableColumns = 1;

            // regist all needed commands
            RegistCommands();
            // ReSharper disable once PossiblyMistakenUseOfParamsMethod
            AvailableProductGroups = new ObservableCollection<ProductGroupViewModel>();
        }
        #endregion

        /// <summary>
        /// This Property is used for the groupselector.
        /// </summary>
        public ObservableCollection<ProductGroupViewModel> AvailableProductGroups
        {
            get { return _availableProductGroups; }
            private set
            {
                if (Equals(value, _availableProductGroups)) return;
                _availableProductGroups = value;
                RaisePropertyChanged(() => AvailableProductGroups);
            }
        }

        /// <summary>
        /// The clipboard service to copy the results
        /// </summary>
        public IClipboard Clipboard => _clipboard ?? (_clipboard = ServiceLocator.Current.GetInstance<IClipboard>());

        /// <summary>
        /// The CommercialService is used to open the support web page
        /// </summary>
        public ICommercialService CommercialService => _commercialService ?? (_commercialService = ServiceLocator.Current.GetInstance<ICommercialService>());

        /// <summary>
        /// All available compare criterias which will be shown in the <see cref="CompareItems"/>
        /// </summary>
        public ObservableCollection<TechnicalCompareRowHeader> CompareCriteria => _compareCriteria ?? (_compareCriteria = new ObservableCollection<TechnicalCompareRowHeader>());

        /// <summary>
        /// Returns all differencies between all selected mlfbs
        /// </summary>
        public DataTable CompareItemsDifferenceValues
        {
            get
            {
                var compareItems = CalculateCompareItemsDifferenceValues();

                _filteredDataTable = null;
                return GetFilteredDataTable(compareItems);
            }
        }

        /// <summary>
        ///     Is <c>true</c> when the comparer is running, otherwise <c>false</c>.
        /// </summary>
        public bool CompareRunning
        {
            get { return _compareRunning; }
            set
            {
                _compareRunning = value;
                RaisePropertyChanged(() => CompareRunning);
            }
        }

        public DelegateCommand CreatePdfCommand { get; private set; }

        /// <summary>
        /// The <see cref="IDialogService"/> is used to open the save dialog to save the pdf
        /// </summary>
        public IDialogService DialogService => _dialogService ?? (_dialogService = ServiceLocator.Current.GetInstance<IDialogService>());

        /// <summary>
        /// Copies the results into the clipboard <see cref="IClipboard"/>
        /// </summary>
        public DelegateCommand ExportClipboardCommand { get; private set; }

        public int FixDataTableColumns { get; set; }

        /// <summary>
        /// The self implemented infowaiting popup for the collector/copy data action....
        /// </summary>
        public IInfoWaitingPopUpService InfoPopUpService => _infoPopUpService ?? (_infoPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>());

        public string InfoTextId
        {
            get { return _infoTextId; }
            set { _infoTextId = value; RaisePropertyChanged(() => InfoTextId); }
        }

        /// <summary>
        ///     Is <c>true</c> when at least one compare mlfb is available, otherwise <c>false</c>.
        /// </summary>
        public bool IsArticlesSelected => _internalCompareItems != null || (_nonComparableMlfbs != null && _nonComparableMlfbs.Any());

        /// <summary>
        ///     Gets the action that is executed when an article was selected. This property may be <c>null</c>.
        /// </summary>
        public Action<string> ItemSelectedAction { get; private set; }

        /// <summary>
        /// The <see cref="ILocaleAppComponent"/> provides the information on the language settings.
        /// </summary>
        public ILocaleAppComponent LocaleAppComponent => _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>());

        public ILogger Logger => _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>());

        public IPrintingService PrintingService => _printingService ?? (_printingService = ServiceLocator.Current.GetInstance<IPrintingService>());

        /// <summary>
        /// The ProductService is used to get the values for each mlfb
        /// </summary>
        public IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());

        public DelegateCommand RefreshArticlesCommand { get; private set; }

        /// <summary>
        /// The <see cref="StatisticsService"/>is used to store statistics for this module.
        /// </summary>
        public IStatisticsService StatisticsService => _statisticsService ?? (_statisticsService = ServiceLocator.Current.GetInstance<IStatisticsService>());

        /// <summary>
        /// The text that must be found in one of the properties
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (value == _searchText)
                    return;

                _searchText = value;
                _filteredDataTable = null;

                var eventData = new KeyValuePair<string, string>("SearchInput", _searchText);
                StatisticsService.RecordAsync(GlobalConstants.StatisticsEventIds.SearchInputInComparer, eventData);

                RaisePropertyChanged(() => SearchText);
                RaisePropertyChanged(() => CompareItems);
                RaisePropertyChanged(() => CompareItemsDifferenceValues);
            }
        }

        /// <summary>
        /// Selects an article and invokes the <see cref="ItemSelectedAction"/>
        /// </summary>
        public DelegateCommand<string> SelectArticleCommand { get; set; }

        /// <summary>Gets or sets the selected product group.</summary>
        public ProductGroupViewModel SelectedProductGroup
        {
            get { return _selectedProductGroup; }
            set
            {
                if (Equals(value, _selectedProductGroup))
                    return;

                _selectedProductGroup = value;
                RaisePropertyChanged(() => SelectedProductGroup);
                RefreshFromProductGroupSelector();
            }
        }

        /// <summary>
        /// If true show all different items or show all items (different and similar one)
        /// </summary>
        public bool ShowDifferentItems
        {
            get { return _showDifferentItems; }
            set
            {
                _showDifferentItems = value;
                _filteredDataTable = null;
                RaisePropertyChanged(() => ShowDifferentItems);
                RaisePropertyChanged(() => CompareItems);
                RaisePropertyChanged(() => CompareItemsDifferenceValues);
            }
        }

        /// <summary>
        /// True when available product groups are greater 0, otherwise false
        /// </summary>
        public bool ShowGroupSelection => AvailableProductGroups.Count > 0;

        /// <summary>
        /// Starts a webbrowser with the setted Url (starts a search online in the supportus for the mlfb)
        /// </summary>
        public DelegateCommand<string> StartUrlCommand { get; set; }

        /// <summary>
        /// The ITextProvider is used to get the first header column in the result table and the Text for the 
        /// Properties as headers in the result table
        /// </summary>
        public ITextProvider<string> TextProvider => _textProvider ?? (_textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>());

        #region private methods
        /// <summary>
        /// Updates the <see cref="AvailableProductGroups"/> for a set of MLFBs using distinct ProductGroupIds.
        /// </summary>
        /// <param name="mlfbs">Collection with MLFBs.</param>
        private void AddAvailableProductGroupsForDistinctGroupIds(IEnumerable<string> mlfbs)
        {
            foreach (var group in mlfbs.GroupBy(GetProductGroup))
            {
                var matchingGroup = AvailableProductGroups.FirstOrDefault(groupViewModel => groupViewModel.GroupId == group.Key);
                if (matchingGroup == null)
                {
                    matchingGroup = new ProductGroupViewModel(group.Key, AvailableProductGroups.Count + 1);
                    AvailableProductGroups.Add(matchingGroup);
                }

                foreach (var mlfb in @group.Where(mlfb => matchingGroup.Articles.All(article => article.Mlfb != mlfb)))
                {
                    matchingGroup.Articles.Add(new ArticleViewModel(mlfb, true));
                }
            }
        }

        /// <summary>
        /// Adds the computed technical cells to compare items table. The compare items table will be revised.
        /// </summary>
        /// <param name="mlfb">MLFB to get the properties for the compare items table.</param>
        /// <param name="allProductGroupIds">All available product group ids.</param>
        private void AddCompareItem(string mlfb, IEnumerable<ValueWithUnit> allProductGroupIds)
        {
            if (string.IsNullOrEmpty(mlfb))
                return;

            // check if temporary data table should be created new - that happens when criteriaProductGroupIds is changed
            if (_internalCompareItems == null || _internalCompareItems.Columns.Count == 0)
            {
                CreateNewCompareTable(allProductGroupIds);
            }

            // CreateNewCompareTable leaves the table null when no product group id was given, so
            // nothing can be added.
            if (_internalCompareItems == null)
                return;

            var newColumn = new DataColumn(mlfb)
            {
                DataType = typeof(TechnicalCompareCell)
            };

            // A duplicate MLFB is ignored; the column object built above is then simply dropped,
            // which keeps column names unique because DataTable rejects duplicate names.
            if (_internalCompareItems.Columns.Cast<DataColumn>().Any(column => column.ColumnName == mlfb))
                return;

            _internalCompareItems.Columns.Add(newColumn);

            var index = _internalCompareItems.Columns.IndexOf(newColumn);
            _internalCompareItems.AcceptChanges();

            var compareProperties = ProductService.GetTechnicalDatas(mlfb);

            // add technical values for each criteria (more than one value can exists for each criteria!)
            int criteriaIndex = -10; // set criteriaIndex to something negative, because it is possible that 0 is already a criteriaIndex!
            foreach (var compareProperty in compareProperties)
            {
                // GetIndexOfCriteria counts only rows whose first cell is a row header, so the
                // returned index is used directly as a row index; this holds because every row
                // created in CreateNewCompareTable carries a header.
                var rowIndex = GetIndexOfCriteria(_internalCompareItems, compareProperty.Item1);

                if (rowIndex != -1)
                {
                    // if values are grouped set the values
                    if (criteriaIndex == rowIndex)
                    {
                        var cell = (TechnicalCompareCell)_internalCompareItems.Rows[rowIndex][index];
                        // A merged value is appended as raw text, so only the first value of a
                        // group carries a unit symbol.
                        cell.CellValue += ", " + compareProperty.Item2;
                    }
                    else
                    {
                        _internalCompareItems.Rows[rowIndex][index] = new TechnicalCompareCell(
                            compareProperty.Item2.AsDisplayValue(),
                            compareProperty.Item2.Unit == Unit.String ? null : compareProperty.Item2.Unit.Symbol);
                    }

                    criteriaIndex = rowIndex;
                }
            }
        }

        /// <summary>
        /// Adds a MLFB to the <see cref="AddToComparerAsync"/> method.
        /// </summary>
        /// <param name="mlfbList">MLFB list (technical properties for this MLFBs will be added to the result table) <see cref="AddToComparerAsync"/></param>
        private void AddItemToComparer(IEnumerable<string> mlfbList)
        {
            // While a comparison runs, new MLFBs are only queued; the continuation of the running
            // task picks them up, so two tasks never edit _internalCompareItems at the same time.
            if (CompareRunning)
            {
                lock (_reloadLock)
                    _reloadMlfbsToComparer.AddRange(mlfbList);
                return;
            }

            AddToComparerAsync(mlfbList.ToArray());

            RaisePropertyChanged(() => IsArticlesSelected);
        }

        /// <summary>
        /// Adds all MLFBs, whose product groups will be ignored, to a single product group; a later
        /// call adds to the group it made.
        /// </summary>
        /// <param name="mlfbs">MLFBs to be ignored.</param>
        private void AddSingleAvailableProductGroupForAllMlfbs(IEnumerable<string> mlfbs)
        {
            if (!mlfbs.Any())
                return;

            var groupId = GetProductGroup(mlfbs.First());
            var commonGroup = AvailableProductGroups.FirstOrDefault(groupViewModel => groupViewModel.GroupId == groupId);
            if (commonGroup == null)
            {
                // ReSharper disable once PossiblyMistakenUseOfParamsMethod
                commonGroup = new ProductGroupViewModel(groupId, AvailableProductGroups.Count + 1);
                AvailableProductGroups.Add(commonGroup);
            }

            foreach (var mlfb in mlfbs.Where(mlfb => commonGroup.Articles.All(article => article.Mlfb != mlfb)))
            {
                commonGroup.Articles.Add(new ArticleViewModel(mlfb, true));
            }
        }


        /// <summary>
        /// Get an unqiue list of ProductsGroup from a set of MLFBs.
        /// </summary>
        /// <param name="mlfbs">Collection with MLFBs</param>
        private void AddToAvailableProductGroups(IEnumerable<string> mlfbs)
        {
            if (_ignoreProductGroups)
                AddSingleAvailableProductGroupForAllMlfbs(mlfbs);
            else
                AddAvailableProductGroupsForDistinctGroupIds(mlfbs);

            RaisePropertyChanged(() => ShowGroupSelection);
            if (!AvailableProductGroups.Contains(SelectedProductGroup))
                SelectedProductGroup = AvailableProductGroups.FirstOrDefault();
        }

        /// <summary>
        /// Adds a selected mlfb to the technical compare.
        /// </summary>
        /// <param name="mlfbs">To compare selected mlfbs.</param>
        private bool AddToComparer(params string[] mlfbs)
        {
            if (mlfbs == null) throw new ArgumentNullException("mlfbs");

            // in any case check stop of allowed product group of first element (reference) - easiest way as no other product groups should be added!
            IEnumerable<string> mlfbsFirst;
            if (!_ignoreProductGroups)
                mlfbsFirst = mlfbs.Take(1);
            else
                mlfbsFirst = mlfbs;
            var allProductGroupIdsInList = mlfbsFirst.Select(mlfb => ProductService.GetArticlePropertyValue(mlfb, "ExternalId")).ToList();

            var nonComparable = false;

            foreach (var mlfb in mlfbs)
            {
                string productGroup;
                // HasProductGroup runs even when groups are ignored, because it also fills
                // productGroup for the check below.
                if (!HasProductGroup(mlfb, out productGroup) && !_ignoreProductGroups)
                {
                    InfoTextId = "MDC.TechnicalCompare.NoCompareCriteria";
                    _nonComparableMlfbs.Add(mlfb);
                    nonComparable = true;
                    // Each processed MLFB is struck from the reload list so a request queued while
                    // this run was busy is not compared twice.
                    RemoveReloadMlfbsToCompare(mlfb);

                    Logger.Warning(string.Format("the mlfb '{0}' has no ExternalId for technical compare.", mlfb), this);
                    continue;
                }

                // Once a reference group is set, any MLFB of another group is parked in
                // _nonComparableMlfbs instead of getting a column; the info text then reports it.
                if (!string.IsNullOrEmpty(_allowedProductGroup) && _allowedProductGroup != productGroup && !_ignoreProductGroups)
                {
                    InfoTextId = "MDC.TechnicalCompare.NonComparable";
                    _nonComparableMlfbs.Add(mlfb);
                    nonComparable = true;
                    RemoveReloadMlfbsToCompare(mlfb);
                    continue;
                }

                AddCompareItem(mlfb, allProductGroupIdsInList);
                RemoveReloadMlfbsToCompare(mlfb);
            }

            // False when at least one MLFB could not be compared; the continuation keeps the info
            // text in that case.
            return !nonComparable;
        }

        /// <summary>
        /// Adds selected mlfbs to the technical compare asynchronous. If a comparer is running, the added mlfbs are stored and reloaded.
        /// </summary>
        /// <param name="mlfbs">Selected mlfbs.</param>
        private void AddToComparerAsync(params string[] mlfbs)
        {
            // An empty or all-empty request returns before CompareRunning is set, so the flag is
            // never left true without a task to clear it.
            if (mlfbs == null || mlfbs.Length == 0 || mlfbs.All(string.IsNullOrEmpty))
                return;

            CompareRunning = true;

            // The table is filled on a pool thread; the continuation runs on the injected
            // scheduler so property change notifications and the bound collections are touched
            // only there.
            Task.Factory.StartNew(() => { lock (_compareLock) return AddToComparer(mlfbs); }).ExceptionHandler(Logger, this).ContinueWith(taskResult =>
            {
                // Compare all technical values.
                var compareItems = CheckCompareCriteria(_internalCompareItems);
                CompareItems = compareItems;
                RaisePropertyChanged(() => CompareItemsDifferenceValues);

                // taskResult.Result would rethrow if AddToComparer had faulted.
                if (taskResult != null && taskResult.IsFaulted)
                    Array.ForEach(mlfbs, RemoveReloadMlfbsToCompare);

                if (taskResult != null && !taskResult.IsFaulted && taskResult.Result)
                    // Clear info text, when all mlfbs are comparable.
                    InfoTextId = null;

                // Queued MLFBs start a new run and CompareRunning stays true until the queue is
                // empty, so the UI keeps showing the busy state across chained runs.
                if (_reloadMlfbsToComparer != null && _reloadMlfbsToComparer.Any())
                {
                    // Re-load mlfbs, which where selected before.
                    AddToComparerAsync(_reloadMlfbsToComparer.ToArray());
                    return;
                }

                // Comparer is done.
                CompareRunning = false;
            }, _taskScheduler).ExceptionHandler(Logger, this);
        }

        /// <summary>
        /// Calculates all columns which have same values for each criteria (rows)
        /// </summary>
        private DataTable CalculateCompareItemsDifferenceValues()
        {
            // Reading CompareItems also resets and recomputes the search filter, so this copy
            // already reflects SearchText.
            if (CompareItems == null)
                return null;

            // first of all copy current data table
            var dt = CompareItems.Copy();

            // With a single column there are no article values to compare.
            if (dt.Columns.Count == 1)
            {
                // only first column which contains the criteria texts exists
                return dt;
            }

            var removeableCompareCriterias = new List<int>();

            // go through all rows to find similar values for each index
            for (int rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
            {
                var header = dt.Rows[rowIndex][0] as TechnicalCompareRowHeader;

                if (null != header && header.IsHeaderType)
                {
                    // ignore header types
                    continue;
                }

                bool compareValuesAreSimilar = false;
                // With exactly one article column the flag stays false, so no row is treated as
                // equal and all rows stay visible.
                var previousValue = (dt.Rows[rowIndex][1] as TechnicalCompareCell)?.CompareValue;
                if (dt.Columns.Count > 2)
                {
                    compareValuesAreSimilar = true;

                    for (int columnIndex = 2; columnIndex < dt.Columns.Count; columnIndex++)
                    {
                        var valueToBeCompared = (dt.Rows[rowIndex][columnIndex] as TechnicalCompareCell)?.CompareValue;

                        // Plain reference/string comparison of CompareValue; a row where all cells
                        // are missing compares null to null and counts as equal.
                        if (previousValue != valueToBeCompared)
                        {
                            compareValuesAreSimilar = false;
                            break;
                        }
                    }
                }

                if (compareValuesAreSimilar)
                {
                    removeableCompareCriterias.Add(rowIndex);
                }
            }

            // Indexes were collected ascending; deleting from the end keeps the remaining indexes
            // valid until AcceptChanges really removes the rows.
            removeableCompareCriterias.Reverse();
            foreach (var removeableCompareCriteriaIndex in removeableCompareCriterias)
            {
                dt.Rows[removeableCompareCriteriaIndex].Delete();
            }
            dt.AcceptChanges();

            // An empty result still gets one blank row so the bound grid shows the columns instead
            // of no table.
            if (dt.Rows.Count == 0)
            {
                var row = dt.NewRow();
                dt.Rows.Add(row);
            }

            // Removing equal rows can leave topics and chapters with no values under them; the
            // second pass prunes those headers too.
            return CheckCompareCriteria(dt);
        }

        /// <summary>
        /// Calculates the filtered items which fits the searchtext (remaining compare criterias which haven't any values)
        /// </summary>
        /// <param name="compareItems">All compare items</param>
        /// <returns>The compare items which fits the searchtext (remaining compare criterias which haven't any values)</returns>
        private DataTable CalculateFilteredItems(DataTable compareItems)
        {
            // Without search text the same table instance is returned, not a copy.
            if (string.IsNullOrEmpty(SearchText))
                return compareItems; // no filtering necessary

            if (compareItems == null)
                return new DataTable();

            var headerMatched = false;
            var compareItemsCopy = compareItems.Copy();
            var removeableCompareCriterias = new List<DataRow>();
            foreach (DataRow row in compareItemsCopy.Rows)
            {
                var header = row.ItemArray.First() as TechnicalCompareRowHeader;
                // A row without a header object is treated like a header row and resets the match
                // state.
                var isHeaderType = header == null || header.IsHeaderType;

                // missing searchtext at first line means: don't shown all other columns
                if (isHeaderType)
                    headerMatched = false;

                if (headerMatched)
                    continue;

                if (header != null && header.ToString().ToLower().Contains(SearchText.ToLower()))
                {
                    // When a header row matches, all rows beneath it are kept until the next
                    // header row, e.g. searching a topic name keeps its whole block of properties.
                    if (isHeaderType)
                        headerMatched = true;

                    continue;
                }
                removeableCompareCriterias.Add(row);
            }

            RemoveCriterias(removeableCompareCriterias, compareItemsCopy);

            // delete removed compare criterias
            removeableCompareCriterias.Clear();

            // After filtering, headers left with no property row below them are removed in a
            // second pass.
            CheckTechnicalStructure(removeableCompareCriterias, compareItemsCopy);

            RemoveCriterias(removeableCompareCriterias, compareItemsCopy);

            return compareItemsCopy;
        }

        /// <summary>
        /// Removes all criterias from compare table which haven't any values.
        /// Checks also for criterias which doesn't have any chips, for example if the topic contains 3 chapters, but all chapters doesn't have any values,
        /// then the topic will also be removed
        /// <remarks>A Row is a Technicternis (complete path of Topic -> Chapter -> Name(header))</remarks>
        /// </summary>
        /// <param name="compareItems">All compare items</param>
        /// <returns>A copy of <paramref name="compareItems"/>, without all criterias which haven't any values AND not relevant topics/chapters</returns>
        private DataTable CheckCompareCriteria(DataTable compareItems)
        {
            if (compareItems == null)
                return new DataTable();

            var compareItemsCopy = compareItems.Copy();
            var removeableCompareCriterias = new List<DataRow>();

            // check generally for removing empty criterias
            foreach (DataRow row in compareItemsCopy.Rows)
            {
                bool keepRow = true;
                var itemArray = row.ItemArray.Where(item => item != null);
                foreach (var column in itemArray)
                {
                    // Header rows are never dropped here; they are handled by
                    // CheckTechnicalStructure after the empty value rows are gone.
                    if (column is TechnicalCompareRowHeader && ((TechnicalCompareRowHeader)column).IsHeaderType)
                    {
                        // can be removed later
                        keepRow = false;

                        break;
                    }

                    // A row is kept as soon as one article has a non-empty value; rows where every
                    // article cell is empty are removed.
                    if (column is TechnicalCompareCell)
                    {
                        if (string.IsNullOrEmpty((column as TechnicalCompareCell).CellValue))
                            continue;

                        // value exists
                        keepRow = false;
                    }

                    if (!keepRow) break;
                }

                if (keepRow)
                {
                    removeableCompareCriterias.Add(row);
                }
            }

            // delete removed compare criterias
            foreach (var row in removeableCompareCriterias)
            {
                // Rows.Remove removes the row from the collection right away, so the structure
                // check below sees the reduced table.
                compareItemsCopy.Rows.Remove(row);
            }

            removeableCompareCriterias.Clear();

            // Runs after the empty rows are removed so that a header whose children were all empty
            // is found and removed as well.
            CheckTechnicalStructure(removeableCompareCriterias, compareItemsCopy);

            foreach (var row in removeableCompareCriterias)
            {
                compareItemsCopy.Rows.Remove(row);
            }

            return compareItemsCopy;
        }

        /// <summary>
        /// checks recursive if there are no not header rows at the specified rowIndex
        /// If there haven't found any not header rows the row containts no chip!
        /// <remarks>Method will be called reccurive by itself</remarks>
        /// </summary>
        /// <param name="removeableCompareCriterias">All compare criterias which will be removed</param>
        /// <param name="compareItems">All compare items</param>
        private static void CheckTechnicalStructure(ICollection<DataRow> removeableCompareCriterias, DataTable compareItems)
        {
            // Only collects rows; the table is not changed in this loop, so indexes stay stable.
            for (int rowIndex = 0; rowIndex < compareItems.Rows.Count; rowIndex++)
            {
                if (rowIndex > compareItems.Rows.Count - 1)
                    break;

                var row = compareItems.Rows[rowIndex];

                if (removeableCompareCriterias.Contains(row))
                    continue;

                // HasNonHeaderRows throws when a row has no TechnicalCompareRowHeader in column 0,
                // for example the blank row added for an empty result.
                if (!HasNonHeaderRows(rowIndex, compareItems))
                {
                    removeableCompareCriterias.Add(row);
                }
            }
        }

        private void CreateNewCompareTable(IEnumerable<ValueWithUnit> allProductGroupIds)
        {
            // first of all reset all compare criterias
            ResetCompareCriteria();

            if (!allProductGroupIds.Any())
                return;

            // Remember which product group id is the reference for all mlfbs!
            _allowedProductGroup = allProductGroupIds.FirstOrDefault().AsString();

            // all common compare criteria which all of defined product gorup ids have 

            var commonTechnicalStructures = allProductGroupIds
                .SelectMany(productGroupId => ProductService.GetTechnicalStructure(productGroupId.AsString())).ToList()
                .DepthFlatten(item => item.SubStructure).ToList();

            foreach (var technicalCompareRowHeader in commonTechnicalStructures.Select(technicalStructureObject => new TechnicalCompareRowHeader(technicalStructureObject, ProductService, LocaleAppComponent)))
            {
                CompareCriteria.Add(technicalCompareRowHeader);
            }

            // Create new temporary data table
            var tempDataTable = new DataTable();

            // Add first column for the compare criterias
            var headerCriteria = TextProvider.GetText(FirstColumnHeader);
            // The column name is the localized header text, so column 0 is addressed by position
            // elsewhere, never by name.
            var dataColumn = new DataColumn(headerCriteria) { DataType = typeof(TechnicalCompareRowHeader) };
            tempDataTable.Columns.Add(dataColumn);

            int rowIndex = 0;
            foreach (var item in CompareCriteria)
            {
                var row = tempDataTable.NewRow();
                tempDataTable.Rows.Add(row);
                tempDataTable.Rows[rowIndex][dataColumn.ColumnName] = item;
                rowIndex++;
            }

            _internalCompareItems = tempDataTable;
        }

        /// <summary>
        /// Returns the cached filter result; callers must clear _filteredDataTable first when the
        /// source table changed, as the table and criteria properties do.
        /// </summary>
        public DataTable GetFilteredDataTable(DataTable compareItems)
        {
            // calculate filtered items
            return _filteredDataTable ?? (_filteredDataTable = CalculateFilteredItems(compareItems));
        }

        /// <summary>
        /// Gets the index in the row where the <paramref name="criteria"/> lays.
        /// </summary>
        /// <param name="tempDataTable">The temporary data table.</param>
        /// <param name="criteria">The criteria.</param>
        private static int GetIndexOfCriteria(DataTable tempDataTable, string criteria)
        {
            // The returned index counts only header rows; -1 means the criteria is not in the
            // table and the value is dropped.
            if (tempDataTable == null)
                return -1;

            var firstColumn = tempDataTable.Columns[0];
            int index = 0;

            foreach (DataRow row in tempDataTable.Rows)
            {
                if (row[firstColumn] is TechnicalCompareRowHeader)
                {
                    if ((row[firstColumn] as TechnicalCompareRowHeader).ComparePropertyKey == criteria)
                    {
                        return index;
                    }

                    index++;
                }
            }

            return -1;
        }

        /// <summary>
        /// Get the product group for a given MLFB.
        /// </summary>
        /// <param name="mlfb">MLFB.</param>
        /// <returns>Product group identifier or null for no productgroupid has been found.</returns>
        private string GetProductGroup(string mlfb)
        {
            // With groups ignored every MLFB maps to the single existing group, so adding and
            // removing find the same entry.
            if (_ignoreProductGroups && AvailableProductGroups.Any())
                return AvailableProductGroups.First().GroupId;
            string productGroupId;
            return HasProductGroup(mlfb, out productGroupId) ? productGroupId : null;
        }

        /// <summary>
        /// This method checks recursiv if there are any rows which are not headers.
        /// </summary>
        /// <param name="rowIndex">Row index, where the algorithmus starts to check</param>
        /// <param name="compareItems">All compare items</param>
        /// <returns><c>true</c> if there are some cells in this row</returns>
        private static bool HasNonHeaderRows(int rowIndex, DataTable compareItems)
        {
            var header = compareItems.Rows[rowIndex][0] as TechnicalCompareRowHeader;
            if (header == null)
                throw new Exception("Could not be converted.");

            // A non-header row is a property row and counts as content.
            if (!header.IsHeaderType)
                return true; // value found - cell contains values

            // Walks the rows directly below a header; a row at the same or a higher level ends the
            // block, e.g. a topic at level 1 followed by a chapter at level 2 and a property row
            // returns true.
            for (int i = rowIndex; i < compareItems.Rows.Count; i++)
            {
                if (i + 1 == compareItems.Rows.Count) // the last item is always a header, so the searching mus be stopped here
                    return false;

                var nextHeader = compareItems.Rows[i + 1][0] as TechnicalCompareRowHeader;
                if (nextHeader == null)
                    throw new Exception("next cell could not be converted.");

                // The recursion inspects each deeper row itself, so a nested block is visited
                // again by the outer loop; the result is only true/false.
                if (header.StructureLevel >= nextHeader.StructureLevel)
                    return false;

                // value found - cell contains values
                if (HasNonHeaderRows(i + 1, compareItems))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the product group for the specified MLFB.
        /// </summary>
        /// <param name="mlfb">Specified MLFB.</param>
        /// <param name="productGroup">Gets the product group of the MLFB.</param>
        /// <returns><c>False</c> for no product group exists, otherwise <c>true</c>.</returns>
        private bool HasProductGroup(string mlfb, out string productGroup)
        {
            if (string.IsNullOrEmpty(mlfb)) throw new ArgumentNullException("mlfb");

            var productGroupIds = ProductService.GetArticlePropertyValue(mlfb, "ExternalId");
            productGroup = productGroupIds.AsString();
            // An MLFB without an ExternalId has no product group and cannot be compared unless
            // groups are ignored.
            return !productGroupIds.IsNull;
        }

        private bool OnCreatePdfCommandCanExecute()
        {
            // only when the compare items are available
            return (CompareItems != null && CompareItems.Rows.Count > 0);
        }

        private void OnCreatePdfCommandExecute()
        {
            // Get filename
            var fileNameDialog = DialogService.CreateSaveFileDialog("pdf", string.Empty);
            fileNameDialog.ShowDialog();

            // A cancelled dialog yields an empty file name and ends the export without showing the
            // waiting popup.
            if (string.IsNullOrEmpty(fileNameDialog.FileName))
                return;

            InfoPopUpService.StartWaitingPopUp("ArticleComparer.Titel", TextProvider);

            try
            {
                var printOptions = new PrintOptions
                {
                    TargetPath = fileNameDialog.FileName,
                    TargetFormat = PrintFormats.Pdf
                };

                var headerText = TextProvider.GetText("Comparer.Header");

                var data = ComparePrintHelper.CreateTechnicalComparisonData(
                    ShowDifferentItems ? CompareItemsDifferenceValues : CompareItems, headerText);

                var templatePath = ConfigurationHelper.DataFolderPath + @"BaseModules\Compare.Modern\Printing\Templates\CompareTemplate.mrt";

                var printData = new PrintData(data, "CompareData", templatePath);
                // Print report
                PrintingService.Manager.Print(printOptions, printData);

                // Opening the viewer is isolated so a failure there is only logged and does not
                // count as a failed export.
                try
                {
                    // Launch PDF viewer (application).
                    if (!string.IsNullOrEmpty(printOptions.TargetPath) && printOptions.TargetFormat == PrintFormats.Pdf)
                        Process.Start(printOptions.TargetPath);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, typeof(IPrintingService).FullName);
                }
            }
            catch (System.IO.IOException ex)
            {
                Logger.Error(ex, this);
            }
            catch (Exception ex)
            {
                // for example if the file is process the pdf cannot be saved to the file
                Logger.Error(ex, this);
            }
            finally
            {
                // hide the waiting popup
                InfoPopUpService.StopWaitingPopUp();
            }
        }

        private static bool OnExportClipboardCommandCanExecute()
        {
            return true;
        }

        private void OnExportClipboardCommandExecute()
        {
            // CSV export follows the same differences-only switch as the screen; both getters
            // apply the search filter.
            Clipboard?.SetData(ClipboardFormat.Csv, !ShowDifferentItems
                ? CompareItems.ToCsv(true)
                : CompareItemsDifferenceValues.ToCsv(true));
        }

        private static bool OnRefreshArticlesCommandCanExecute()
        {
            return true;
        }

        private void OnRefreshArticlesCommandExecute()
        {
            // Re-applies the current mode with no added or removed MLFBs; with the group selector
            // enabled this rebuilds the compare from the selected group.
            Refresh(new List<string>(), new List<string>(), false, _ignoreProductGroups);
        }


        private bool OnSelectArticleCommandCanExecute(string mlfb)
        {
            return !string.IsNullOrEmpty(mlfb);
        }

        private void OnSelectArticleCommandExecute(string mlfb)
        {
            ItemSelectedAction?.Invoke(mlfb);
        }

        private bool OnStartUrlCommandCanExecute(string mlfb)
        {
            return !string.IsNullOrEmpty(mlfb);
        }

        private void OnStartUrlCommandExecute(string mlfb)
        {
            CommercialService.OpenSupportUrl(mlfb, LocaleAppComponent.CurrentCulture);
        }

        /// <summary>
        /// Refresh all selections via the group selector.
        /// </summary>
        private void RefreshFromProductGroupSelector()
        {
            // Switching group always discards the current table, so the new group's articles are
            // compared from scratch.
            RemoveCompareItems();

            if (_selectedProductGroup == null)
            {
                RefreshItems(new List<string>(), new List<string>());
                return;
            }

            var addCompareItem = _selectedProductGroup.Articles.Where(article => article.Selected).Select(article => article.Mlfb).ToList();
            RefreshItems(addCompareItem, new List<string>());
        }

        private void RefreshItems(List<string> addCompareItems, List<string> removeCompareItems)
        {
            if (addCompareItems != null && addCompareItems.Any())
            {
                AddItemToComparer(addCompareItems);
            }

            if (removeCompareItems != null && removeCompareItems.Any())
            {
                removeCompareItems.ForEach(RemoveItemToComparer);

                // A table that only holds the header column has no articles left and is reset.
                if (CompareItems != null && CompareItems.Columns.Count == 1)
                    RemoveCompareItems();
            }

            RaisePropertyChanged(() => IsArticlesSelected);
        }

        private void RegistCommands()
        {
            ExportClipboardCommand = new DelegateCommand(OnExportClipboardCommandExecute, OnExportClipboardCommandCanExecute);
            RefreshArticlesCommand = new DelegateCommand(OnRefreshArticlesCommandExecute, OnRefreshArticlesCommandCanExecute);
            StartUrlCommand = new DelegateCommand<string>(OnStartUrlCommandExecute, OnStartUrlCommandCanExecute);
            SelectArticleCommand = new DelegateCommand<string>(OnSelectArticleCommandExecute, OnSelectArticleCommandCanExecute);
            CreatePdfCommand = new DelegateCommand(OnCreatePdfCommandExecute, OnCreatePdfCommandCanExecute);
        }

        private void RemoveCompareItem(string mlfb)
        {
            var columnToDelete = _internalCompareItems?.Columns.Cast<DataColumn>().FirstOrDefault(column => column.ColumnName == mlfb);
            if (columnToDelete == null)
                return;

            _internalCompareItems.Columns.Remove(columnToDelete);

            // When the last article column is gone the whole table and reference group are reset,
            // so the next MLFB may define a new group.
            if (_internalCompareItems.Columns.Count == 1)
                RemoveCompareItems();
        }

        private void RemoveCompareItems()
        {
            lock (_compareLock)
            {
                _allowedProductGroup = null;
                _internalCompareItems = null;
            }
            CompareItems = null;
        }

        private static void RemoveCriterias(IEnumerable<DataRow> removeableCompareCriterias, DataTable dataTable)
        {
            foreach (var row in removeableCompareCriterias)
            {
                dataTable.Rows.Remove(row);
            }

            dataTable.AcceptChanges();
        }

        /// <summary>
        /// Removes the specified MLFBs from the group selector collection.
        /// </summary>
        /// <param name="mlfbs">MLFBs to be removed.</param>
        private void RemoveFromAvailableProductGroups(IEnumerable<string> mlfbs)
        {
            foreach (var mlfb in mlfbs)
            {
                var groupId = GetProductGroup(mlfb);

                var group = AvailableProductGroups.FirstOrDefault(groupViewModel => groupViewModel.GroupId == groupId);
                var article = group?.Articles.FirstOrDefault(arti => arti.Mlfb == mlfb);
                if (article == null)
                    continue;

                group.Articles.Remove(article);
                if (!group.Articles.Any())
                {
                    AvailableProductGroups.Remove(group);
                }
            }

            RaisePropertyChanged(() => ShowGroupSelection);
            if (!AvailableProductGroups.Contains(SelectedProductGroup))
                SelectedProductGroup = AvailableProductGroups.FirstOrDefault();
        }

        private void RemoveItemToComparer(object additionalInfo)
        {
            if (additionalInfo == null)
                return;

            var mlfb = additionalInfo.ToString();

            // A non-comparable MLFB never got a column, so only the list entry is removed.
            if (_nonComparableMlfbs.Contains(mlfb))
            {
                _nonComparableMlfbs.Remove(mlfb);

                if (!_nonComparableMlfbs.Any())
                    InfoTextId = null;

                RaisePropertyChanged(() => IsArticlesSelected);
                return;
            }

            lock (_compareLock)
            {
                // remove previous item
                RemoveCompareItem(mlfb);

                // Compare all technical values.
                var compareItems = CheckCompareCriteria(_internalCompareItems);
                // The table was reset because the last comparable article was removed; parked MLFBs
                // are retried, since one of them can now become the new reference.
                if (_internalCompareItems == null && _nonComparableMlfbs.Any())
                {
                    var oldNotComparableList = _nonComparableMlfbs.ToList();
                    _nonComparableMlfbs.Clear();
                    AddItemToComparer(oldNotComparableList);
                }
                else
                {
                    CompareItems = compareItems;
                }
            }
            RaisePropertyChanged(() => CompareItemsDifferenceValues);
        }

        /// <summary>
        ///     <para>Removes the specified MLFB from reload list.</para>
        /// </summary>
        /// <param name="mlfb">The mlfb to remove from reload list.</param>
        private void RemoveReloadMlfbsToCompare(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
                return;

            lock (_reloadLock)
                _reloadMlfbsToComparer?.Remove(mlfb);
        }

        /// <summary>
        /// Reset all CompareCriterias
        /// </summary>
        public void ResetCompareCriteria()
        {
            CompareCriteria.Clear();
        }

        /// <summary>
        /// unregist all previous commands
        /// </summary>
        private void UnregistCommands()
        {
            ExportClipboardCommand = null;
            RefreshArticlesCommand = null;
            CreatePdfCommand = null;
        }
        #endregion

        #region public methodes
        public object GetPrintData(PrintTypes printType, params object[] business)
        {
            // The flag tells the printer whether the table holds only differing rows.
            return new Tuple<bool, DataTable>(ShowDifferentItems, ShowDifferentItems ? CompareItemsDifferenceValues : CompareItems);
        }
        #endregion

        /// <summary>
        /// Gets or sets all relevant compare items as a
        /// </summary>
        public DataTable CompareItems
        {
            // Every read rebuilds the filtered copy, so consumers get a fresh table and repeated
            // reads cost a full filter pass.
            get
            {
                _filteredDataTable = null;
                return GetFilteredDataTable(_compareItems);
            }
            set
            {
                _compareItems = value;
                _filteredDataTable = null;
                RaisePropertyChanged(() => CompareItems);
                RaisePropertyChanged(() => CompareItemsDifferenceValues);
                RaisePropertyChanged(() => IsArticlesSelected);

                CreatePdfCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Disposes this instance when calling Dispose.
        /// </summary>
        public override void Dispose()
        {
            List<string> mlfbs = new List<string>();
            // Records the compared MLFBs before the fields are cleared; column 0 is the header
            // column and is skipped.
            if (CompareItems != null)
            {
                for (int columnIndex = 1; columnIndex < CompareItems.Columns.Count; columnIndex++)
                {
                    var mlfb = CompareItems.Columns[columnIndex].ColumnName;
                    mlfbs.Add(mlfb);
                }
                var eventData = new KeyValuePair<string, string>("Mlfbs", string.Join(";", mlfbs));
                StatisticsService.RecordAsync(GlobalConstants.StatisticsEventIds.TechnicalCompareCompleted, eventData);
            }

            base.Dispose();
            _compareRunning = false;
            _showDifferentItems = true;
            _internalCompareItems = null;
            InfoTextId = null;
            _nonComparableMlfbs = null;
            _allowedProductGroup = null;
            _reloadMlfbsToComparer = null;
            _productService = null;
            _taskScheduler = null;
            _clipboard = null;
            _logger = null;
            _printingService = null;
            _textProvider = null;
            _dialogService = null;
            _infoPopUpService = null;

            if (AvailableProductGroups.Any())
                AvailableProductGroups.Clear();

            UnregistCommands();
            ResetCompareCriteria();
            RemoveCompareItems();
        }

        /// <summary>
        /// Refreshs the item for comparing operation
        /// </summary>
        /// <param name="addCompareItems">Items to be added to comparing list (empty list if nothing should be added)</param>
        /// <param name="removeCompareItems">Items to be removed from comparing list (empty list if nothing should be removed)</param>
        /// <param name="resetAll">Reset the entire comparing component</param>
        /// <param name="ignoreProductGroups">Don't check for product group for all given mlfbs</param>
        public void Refresh(List<string> addCompareItems, List<string> removeCompareItems, bool resetAll = false, bool ignoreProductGroups = false)
        {
            // The mode is taken from every call, so a call without the flag switches group
            // checking back on.
            _ignoreProductGroups = ignoreProductGroups;

            if (resetAll)
            {
                AvailableProductGroups.Clear();
                RemoveCompareItems();
            }
            else
            {
                if (_groupSelectorEnabled)
                {
                    AddToAvailableProductGroups(addCompareItems);
                    RemoveFromAvailableProductGroups(removeCompareItems);
                    RefreshFromProductGroupSelector();
                }
                else
                {
                    RefreshItems(addCompareItems, removeCompareItems);
                }
            }
        }
    }
}
