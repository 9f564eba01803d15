/*
 * Holds the search popup's state: Refresh takes a Device and loads candidate articles for its
 * device type, each with its code and its text in the current culture. StartSearchCommand filters
 * that set on a worker thread and publishes the matches on the calling thread.
 * ShowInCatalogCommand asks the layout helper to highlight the selected match and picks a hint
 * text id from the outcome. RegistCommands must run before the commands exist, and Refresh must
 * run before a search can match anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Business;
using static Cyravex.Business.GlobalConstants;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    public class SearchViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Text id shown when the highlight call returns false; the text id below is used when it
        /// returns null.
        /// </summary>
        private const string EmptyHighlightText = "MDC.Search.EmptyHighlightText";
        private const string EmptyAllHighlightText = "MDC.Search.EmptyAllHighlightText";
        private Device _currentDevice;
        /// <summary>
        /// True after a search that produced no result set, whether nothing matched or there was
        /// nothing to filter.
        /// </summary>
        private bool _emptySearchProcess;
        private string _highlightInfoTextId;
        /// <summary>
        /// Filled only by PreloadSearchSet, so it stays null until a Refresh with a usable device
        /// and after Dispose.
        /// </summary>
        private List<SearchResultViewModel> _possibleSearchResults;

        private IEnumerable<SearchResultViewModel> _searchResult;

        private bool _searchRunning;
        private string _searchText;
        private SearchResultViewModel _selectedSearchItem;

        public SearchViewModel(ConfiguratorCore core) : base(core, PopupTypes.Search)
        {
        }

        public bool EmptySearchProcess
        {
            get { return _emptySearchProcess; }
            private set
            {
                _emptySearchProcess = value;
                RaisePropertyChanged(() => EmptySearchProcess);
            }
        }

        public string HighlightInfoTextId
        {
            get { return _highlightInfoTextId; }
            set
            {
                _highlightInfoTextId = value;
                RaisePropertyChanged(() => HighlightInfoTextId);
            }
        }

        public IEnumerable<SearchResultViewModel> SearchResult
        {
            get { return _searchResult; }
            set
            {
                _searchResult = value;
                RaisePropertyChanged(() => SearchResult);
            }
        }

        public bool SearchRunning
        {
            get { return _searchRunning; }
            set
            {
                _searchRunning = value;
                RaisePropertyChanged(() => SearchRunning);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);
                // Re-evaluates command enablement, so StartSearchCommand turns off as soon as the
                // text becomes null or empty.
                RefreshCommand();
            }
        }

        public SearchResultViewModel SelectedSearchItem
        {
            get { return _selectedSearchItem; }
            set
            {
                _selectedSearchItem = value;
                RaisePropertyChanged(() => SelectedSearchItem);
            }
        }

        public DelegateCommand ShowInCatalogCommand { get; private set; }

        public DelegateCommand StartSearchCommand { get; private set; }

        /// <summary>
        /// Keeps an item if its normalized, lower-cased code contains the normalized search text,
        /// or if its lower-cased text contains the lower-cased raw input. An empty search returns
        /// the whole set unfiltered, and a null set returns null. For example, "MOD" matches an
        /// item with text "Power Module". No match returns null rather than an empty list, so
        /// UpdateSearchResult marks the search as empty.
        /// </summary>
        private IEnumerable<SearchResultViewModel> CompareWithSearchString(IEnumerable<SearchResultViewModel> possibleSearchResults, string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return possibleSearchResults;
            }

            if (possibleSearchResults == null)
            {
                return null;
            }

            // The search input is recorded as a statistic before filtering and only when there is
            // a set to filter.
            var statistic = new KeyValuePair<string, string>("SearchInput", searchText);
            ServiceHelper.StatisticsService.RecordAsync(StatisticsEventIds.MdcModified, statistic);

            var formattedSearchString = PrepareStringForSearch(searchText);
            var result = possibleSearchResults.Where(item => PrepareStringForSearch(item.Mlfb).Contains(formattedSearchString) || item.Text.ToLower().Contains(searchText.ToLower())).ToList();
            return result.Any() ? result : null;
        }

        /// <summary>
        /// The search text and every code go through the same normalization, so differences it
        /// removes do not block a code match.
        /// </summary>
        private static string PrepareStringForSearch(string searchText)
        {
            return ServiceHelper.MlfbSearchService.NormalizeMlfb(searchText).ToLower();
        }

        /// <summary>
        /// The public properties are cleared through their setters so bindings are notified. The
        /// flag and hint fields are reset directly, without change notification.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            SearchText = null;
            SearchResult = null;
            SelectedSearchItem = null;

            _currentDevice = null;
            _possibleSearchResults = null;

            _emptySearchProcess = false;
            _searchRunning = false;

            _highlightInfoTextId = null;
        }

        private bool OnShowInCatalogCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// The highlight call has three outcomes: null selects the "all" hint text, false selects
        /// the plain hint, and true clears the hint.
        /// </summary>
        private void OnShowInCatalogCommandExecute()
        {
            bool? result = ConfiguratorLayoutHelper.TryHighlightSearchItem(PopupTypes.Search, SelectedSearchItem);
            if (result == null)
            {
                HighlightInfoTextId = EmptyAllHighlightText;
                return;
            }
            if (result == false)
            {
                HighlightInfoTextId = EmptyHighlightText;
                return;
            }

            HighlightInfoTextId = null;
        }

        private bool OnStartSearchCommandCanExecute()
        {
            return !string.IsNullOrEmpty(SearchText);
        }

        private void OnStartSearchCommandExecute()
        {
            // Repeats the CanExecute check for callers that invoke the command without consulting
            // it.
            if (string.IsNullOrEmpty(SearchText)) return;

            SearchRunning = true;
            // Captured on the calling thread so the continuation, which sets bound properties,
            // runs back on that context.
            TaskScheduler ui = TaskScheduler.FromCurrentSynchronizationContext();
            // Filtering runs on a worker thread; a fault in it is logged in the continuation and
            // ends the search with the error popup.
            Task.Factory.StartNew(() => CompareWithSearchString(_possibleSearchResults, SearchText)).ContinueWith(taskResult =>
            {
                if (taskResult.IsFaulted)
                {
                    ServiceHelper.Logger.Error(taskResult.Exception, this);
                    UpdateSearchResult(null);
                    ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.Error, PopupAreas.Center);
                    return;
                }
                // A null result is passed through and turns EmptySearchProcess on.
                UpdateSearchResult(taskResult.Result);
            }, ui);
        }

        /// <summary>
        /// Runs synchronously, calling the product service once per article
        /// for its text. Until it has run, a search filters a null set and yields no results.
        /// </summary>
        private void PreloadSearchSet()
        {
            // Without a device type, the previously loaded set is kept unchanged.
            if (string.IsNullOrEmpty(_currentDevice?.DeviceTypeId))
            {
                return;
            }

            List<SearchResultViewModel> searchItems = new List<SearchResultViewModel>();
            var articles =
                ServiceHelper.ProductService.GetArticlesForDeviceType(_currentDevice.DeviceTypeId, false);

            if (articles != null)
            {
                foreach (var item in articles)
                {
                    // The code is stored trimmed; comparing lengths with the untrimmed value only
                    // decides whether to log a warning.
                    var fixedItem = item.Trim();

                    if (item.Length != fixedItem.Length)
                    {
                        ServiceHelper.Logger.Warning(new Exception(string.Format("MDC-SUCHE: Die Mlfb '{0}' beinhaltet Leerzeichen.", item)), this);
                    }


                    var searchItem = new SearchResultViewModel { Mlfb = fixedItem };
                    var articleText = ServiceHelper.ProductService.GetArticleText(fixedItem, ServiceHelper.CultureService.CurrentCulture, _currentDevice.DeviceTypeId);
                    searchItem.Text = articleText;

                    searchItems.Add(searchItem);
                }
            }

            // The set is replaced as a whole. If the service returns no articles, it becomes an
            // empty list, so later searches yield null through having no matches.
            _possibleSearchResults = searchItems;
        }

        public override void Refresh(object additionalInfos)
        {
            base.Refresh(additionalInfos);

            // Any argument that is not a Device logs an error, opens the error popup and returns
            // early. That leaves _currentDevice null while the old search set stays loaded.
            _currentDevice = additionalInfos as Device;
            if (null == _currentDevice)
            {
                ServiceHelper.Logger.Error(new Exception("no device set on mdc search view"), this);
                ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.Error, PopupAreas.Center);
                return;
            }

            PreloadSearchSet();
        }

        internal override void RefreshCommand()
        {
            base.RefreshCommand();
            // Null-conditional because the commands do not exist before RegistCommands or after
            // UnregistCommands.
            StartSearchCommand?.RaiseCanExecuteChanged();
            ShowInCatalogCommand?.RaiseCanExecuteChanged();
        }

        internal override void RegistCommands()
        {
            base.RegistCommands();
            StartSearchCommand = new DelegateCommand(OnStartSearchCommandExecute, OnStartSearchCommandCanExecute);
            ShowInCatalogCommand = new DelegateCommand(OnShowInCatalogCommandExecute, OnShowInCatalogCommandCanExecute);
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            StartSearchCommand = null;
            ShowInCatalogCommand = null;
        }

        /// <summary>
        /// Reached only from the search continuation, which ends the running state and derives the
        /// empty flag from a null result.
        /// </summary>
        private void UpdateSearchResult(IEnumerable<SearchResultViewModel> searchResult)
        {
            SearchResult = searchResult;
            SearchRunning = false;
            EmptySearchProcess = SearchResult == null;
        }
    }
}
