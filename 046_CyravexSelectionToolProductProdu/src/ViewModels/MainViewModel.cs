/*
 * Drives a product search screen: it lists device families and types, runs paged searches through
 * a ProductSearchCore on a pool thread, and turns results into SearchResultViewModel items on the
 * UI thread. Refresh must run first, because it builds the filter lists, creates the commands and
 * subscribes to culture and mall-connection events; Reset and Dispose remove those subscriptions.
 * A search starts from StartSearch, from a culture change or from choosing a device type.
 * OnPerformSearchExecute awaits the core result, and RefreshSearchResults then chains conversion,
 * UI update, statistics, more-results visibility and the finish event. Requests coordinate through
 * _tokenSource, SearchIsRunning, _searchTerm and _searchLocked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Tasks;
using Cyravex.Base.Web;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Globalization;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.ProductSearch.ValueObjects;
using Cyravex.TstCloud.Business.Web.Models.Search;
using Cyravex.Units;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Logging;

namespace Cyravex.SelectionTool.Product.ProductSearch.ViewModels
{
	/// <summary>
	/// Sentinel values in the family and type lists stand for "no filter" and become empty strings
	/// when passed to the core. ResultItemCountPerBlock sets the page size used to work out the
	/// next page number.
	/// </summary>
	internal class MainViewModel : ModuleViewModelBase
	{
		private const string AllFamiliesSelector = "DeviceFamiliesAll";
		private const string AllTypesSelector = "DeviceTypesAll";
		public const string ApplikationModuleName = "ProductSearch";
		private const string ResultCountAndTime = "AdvancedSearch.ResultCountAndTime";
		private readonly ICommercialService _commercialService;
		private readonly ProductSearchCore _core;
		private readonly ILogger _logger;
		private readonly IStatisticsService _statisticsService;
		private Project _currentProject;
		private bool _deviceChooserActive;
		private List<string> _deviceTypes;
		private bool _hasMoreResults;
		private string _noResultText;
		private bool _offlineMode;
		private string _resultCountText;
		private bool _searchLocked;
		private ObservableCollection<SearchResultViewModel> _searchResults;
		private string _searchTerm;
		private string _selectedDeviceFamily;
		private string _selectedDeviceType;
		private CancellationTokenSource _tokenSource;
		private bool _searchIsRunning;

		public MainViewModel(ISolutionGraph solutionGraph, IProductService productService, IMessenger messenger, INavigationManager navigationManager, ILocaleAppComponent localeAppComponent, IMlfbSearchService mlfbSearchService, IStateMachineClientApplication stateMachineClientApplication, ILocaleTextService localeTextService, ILogger logger, IClipboard clipboardService, IStatisticsService statisticsService, IConnectionService connectionService, ICommercialService commercialService)
			: base(ApplikationModuleName)
		{
			_logger = logger;
			_statisticsService = statisticsService;
			_commercialService = commercialService;

			SolutionGraph = solutionGraph;
			ProductService = productService;
			LocaleAppComponent = localeAppComponent;
			MlfbSearchService = mlfbSearchService;
			StateMachineClientApplication = stateMachineClientApplication;
			LocaleTextService = localeTextService;
			// _currentProject is still unset at this point, so the core gets the field's default;
			// the CurrentProject setter later copies each new project into the core.
			_core = new ProductSearchCore(CurrentProject, productService, localeAppComponent, localeTextService, logger,
				messenger, navigationManager, mlfbSearchService, solutionGraph, clipboardService, TextProvider,
				statisticsService, connectionService, commercialService);
		}

		private ILocaleAppComponent LocaleAppComponent { get; }
		private ILocaleTextService LocaleTextService { get; }

		public event Action SearchFinished;

		public IEnumerable<string> AllDeviceFamilies { get; set; }

		public Project CurrentProject
		{
			get { return _currentProject; }
			set
			{
				// Setting an equal project skips the core update and the change notification.
				if (Equals(value, _currentProject))
				{
					return;
				}
				_currentProject = value;
				_core.CurrentProject = _currentProject;
				RaisePropertyChanged(() => CurrentProject);
			}
		}

		public bool DeviceChooserActive
		{
			get { return _deviceChooserActive; }
			set
			{
				_deviceChooserActive = value;
				RaisePropertyChanged(() => DeviceChooserActive);
			}
		}

		/// <summary>
		/// Built in Refresh and keyed by family name, so RefreshDeviceTypes can find the
		/// DeviceFamily object behind the selected name.
		/// </summary>
		private Dictionary<string, DeviceFamily> DeviceFamilyMapping { get; set; }

		public List<string> DeviceTypes
		{
			get { return _deviceTypes; }
			set
			{
				_deviceTypes = value;
				RaisePropertyChanged(() => DeviceTypes);
			}
		}

		/// <summary>
		/// The SearchResults setter raises this, so it updates only when the collection is
		/// replaced, not when items are added or cleared.
		/// </summary>
		public bool EmptySearchResults
		{
			get { return !SearchResults.Any(); }
		}

		public string EmptySearchResultsText
		{
			get { return LocaleTextService.GetText("ProductSearch.Search.EmptySearch", LocaleAppComponent.CurrentCulture); }
		}

		public DelegateCommand GoToSios { get; set; }

		/// <summary>
		/// For a specific family the list always starts with the all-types entry, so this is false
		/// only when the all-families option is selected.
		/// </summary>
		public bool HasDeviceTypes => DeviceTypes.Any();

		public bool HasMoreResults
		{
			get { return _hasMoreResults; }
			set
			{
				_hasMoreResults = value;
				RaisePropertyChanged(() => HasMoreResults);
				// LoadMoreResultsCommand's can-execute reads HasMoreResults, so the command must
				// re-check whenever the flag changes.
				LoadMoreResultsCommand?.RaiseCanExecuteChanged();
			}
		}

		public DelegateCommand LoadMoreResultsCommand { get; private set; }

		public IMlfbSearchService MlfbSearchService { get; }

		/// <summary>
		/// UpdateSearchResults raises this once a search ends: it is true when no search is
		/// running, nothing was found and a term was entered.
		/// </summary>
		public bool NoLocalSearchResults => !SearchIsRunning && !_searchResults.Any() && !string.IsNullOrEmpty(_searchTerm);

		public string NoResultText
		{
			get { return _noResultText; }
			set
			{
				_noResultText = value;
				RaisePropertyChanged(() => NoResultText);
			}
		}

		public bool OfflineMode
		{
			get { return _offlineMode; }
			set
			{
				_offlineMode = value;
				RaisePropertyChanged(() => OfflineMode);
			}
		}

		public DelegateCommand PerformSearchCommand { get; private set; }

		public IProductService ProductService { get; }

		public string ResultCountText
		{
			get { return _resultCountText; }
			set
			{
				_resultCountText = value;
				RaisePropertyChanged(() => ResultCountText);
			}
		}

		/// <summary>
		/// Page size for load-more: with 30 results shown, the next request asks for page 30 / 15 +
		/// 1 = 3.
		/// </summary>
		private int ResultItemCountPerBlock => 15;

		public bool SearchIsRunning
		{
			get { return _searchIsRunning; }
			set
			{
				if (_searchIsRunning == value)
				{
					return;
				}
				_searchIsRunning = value;
				RaisePropertyChanged(() => SearchIsRunning);
			}
		}

		public ObservableCollection<SearchResultViewModel> SearchResults
		{
			get { return _searchResults; }
			set
			{
				_searchResults = value;
				RaisePropertyChanged(() => SearchResults);
				RaisePropertyChanged(() => EmptySearchResults);
			}
		}

		public string SelectedDeviceFamily
		{
			get { return _selectedDeviceFamily; }
			set
			{
				// On the first assignment the field is set to the all-families sentinel, whatever
				// value is passed, with no notification and no device-type refresh; Refresh calls
				// RefreshDeviceTypes itself afterwards.
				if (SelectedDeviceFamily == null)
				{
					_selectedDeviceFamily = AllFamiliesSelector;
					return;
				}

				// Once a family is set, a null value leaves the selection unchanged.
				if (value == null)
				{
					return;
				}
				_selectedDeviceFamily = value;
				RaisePropertyChanged(() => SelectedDeviceFamily);
				// Rebuilding the types also sets SelectedDeviceType, which can start a search.
				RefreshDeviceTypes();
			}
		}

		public string SelectedDeviceType
		{
			get { return _selectedDeviceType; }
			set
			{
				// Null is ignored, so the selection and the results are left unchanged.
				if (value == null)
				{
					return;
				}
				_selectedDeviceType = value;
				RaisePropertyChanged(() => SelectedDeviceType);
				// Results from the old filter are cleared before the new search.
				SearchResults?.Clear();
				// Refresh holds _searchLocked while it rebuilds the lists, so setting the default
				// type there does not start a search.
				if (!_searchLocked)
				{
					OnPerformSearchExecute();
				}
			}
		}

		public ISolutionGraph SolutionGraph { get; set; }

		public IStateMachineClientApplication StateMachineClientApplication { get; }

		private void CreateCommands()
		{
			// Refresh calls this every time; the null checks keep the same command instances
			// across refreshes.
			if (PerformSearchCommand == null)
			{
				PerformSearchCommand = new DelegateCommand(OnPerformSearchExecute);
			}
			if (LoadMoreResultsCommand == null)
			{
				LoadMoreResultsCommand = new DelegateCommand(OnLoadMoreResultsCommandExecute, () => HasMoreResults);
			}
		}

		public override void Dispose()
		{
			Reset();
		}

		private void ExecutePerformSearchCommand()
		{
			// If Refresh has not created the command yet, the null-conditional skips the whole
			// call. Otherwise the caller blocks until the task that Execute returns is done.
			PerformSearchCommand?.Execute().Wait();
		}

		private Task<SearchContext> GetAdvancedSearchResults(string familyFilter, string deviceTypeFilter, int page = 1)
		{
			// The core query runs on a pool thread so the UI stays responsive; page 1 is a fresh
			// search.
			return Task.Run(() => _core.GetSearchResult(_searchTerm, familyFilter, deviceTypeFilter, page));
		}

		public void GoToDeviceProperties(INavigationManager navigationManager, IMessenger messenger, object sender)
		{
			// The module's view model is sent as the message target; the message goes out with a
			// null target if the module has none or if it is not a ModuleViewModelBase.
			ViewModelBase propertiesPresenter = navigationManager.GetViewModelForModule("ProjectDeviceProperties");
			if (propertiesPresenter != null)
			{
				messenger.Publish(new GoNextTechMessage(sender, propertiesPresenter as ModuleViewModelBase, null));
			}
			else
			{
				messenger.Publish(new GoNextTechMessage(sender, null, null));
			}
		}

		private void OnCommercialCallback(IEnumerable<CommercialData> datas)
		{
			// Replaces the core's whole price map, keyed by article number; ToDictionary throws on
			// a duplicate key.
			_core.MallPrices = datas.ToDictionary(x => x.Mlfb, y => y);
		}

		private void OnCultureChanged(CultureInfo culture)
		{
			// Searching the current term again renders results and texts in the new culture; with
			// no term nothing happens.
			if (!string.IsNullOrEmpty(_searchTerm))
			{
				StartSearch(_searchTerm);
			}
		}

		private void OnGoToSiosExecute()
		{
			_commercialService.OpenSupportUrl(_searchTerm, LocaleAppComponent.CurrentCulture);
		}

		private async void OnLoadMoreResultsCommandExecute()
		{
			// A click while a search runs is ignored rather than queued.
			if (SearchIsRunning)
			{
				return;
			}
			string familyFilter = SelectedDeviceFamily != AllFamiliesSelector ? SelectedDeviceFamily : string.Empty;
			string deviceTypeFilter = SelectedDeviceType != AllTypesSelector ? SelectedDeviceType : string.Empty;
			// The page number follows from how many results are already shown; those results are
			// kept and the new page is appended to them.
			int page = (SearchResults.Count / ResultItemCountPerBlock) + 1;
			var tokenSource = new CancellationTokenSource();
			_tokenSource = tokenSource;
			SearchIsRunning = true;
			var results = await GetAdvancedSearchResults(familyFilter, deviceTypeFilter, page);
			if (tokenSource.IsCancellationRequested)
			{
				return;
			}
			RefreshSearchResults(results.SearchResult, familyFilter, deviceTypeFilter);
		}

		private void OnMallConnectionChanged()
		{
			if (_commercialService.IsConnected())
			{
				// Prices are requested only for the results now shown; OnCommercialCallback stores
				// them in the core.
				_commercialService.GetCommercialDatasAsync(SearchResults.Select(sr => sr.Id), OnCommercialCallback);
			}
		}

		private async void OnPerformSearchExecute()
		{
			string familyFilter = SelectedDeviceFamily != AllFamiliesSelector ? SelectedDeviceFamily : string.Empty;
			string deviceTypeFilter = SelectedDeviceType != AllTypesSelector ? SelectedDeviceType : string.Empty;

			// Cancelling stops the earlier request's result handling, view-model conversion and
			// continuations, and this request takes over SearchIsRunning.
			if (SearchIsRunning)
			{
				_tokenSource?.Cancel();
				SearchIsRunning = false;
			}

			var tokenSource = new CancellationTokenSource();
			_tokenSource = tokenSource;

			if (SearchIsRunning)
			{
				return;
			}

			SearchIsRunning = true;
			// The no-result message is prepared with the term before the results arrive.
			NoResultText = string.Format(TextProvider.GetText("AdvancedSearch.NoSearchResult"), _searchTerm);

			var results = await GetAdvancedSearchResults(familyFilter, deviceTypeFilter);
			// A newer search cancels this token through _tokenSource while the await is pending,
			// and then this stale result is dropped.
			if (tokenSource.IsCancellationRequested)
			{
				return;
			}
			// Count and time text is set only for a new search; load-more leaves it unchanged.
			UpdateSearchCountText(results);

			RefreshSearchResults(results.SearchResult, familyFilter, deviceTypeFilter);
		}

		private void OnSearchFinished()
		{
			SearchFinished?.Invoke();
			// Prices are fetched again for the finished result list if the mall is connected.
			OnMallConnectionChanged();
		}

		public override void Refresh()
		{
			_searchLocked = true;
			// The handler is removed first and added again at the end, so repeated refreshes do
			// not subscribe it twice.
			_commercialService.MallConnectionChanged -= OnMallConnectionChanged;

			ResultCountText = null;

			var families = ProductService.GetDeviceFamilies(EditionsFilterMode.ReleasedOnly)
								.Where(IsVisibleInProductSearch)
								.ToList();

			var deviceFamilySearchValues =  new List<string>();
			// The all-families option is offered only when there is more than one family to choose
			// from.
			if (families.Count > 1)
			{
				deviceFamilySearchValues.Add(AllFamiliesSelector);
			}

			AllDeviceFamilies = deviceFamilySearchValues.Concat(families.Select(fam => fam.Name));

			// Family names are the keys, so a duplicate name makes ToDictionary throw.
			DeviceFamilyMapping = families.ToDictionary(x => x.Name, y => y);

			GoToSios = null;
			GoToSios = new DelegateCommand(OnGoToSiosExecute, () => true);

			SelectedDeviceFamily = AllDeviceFamilies.First();
			RefreshDeviceTypes();
			HasMoreResults = false;
			DeviceChooserActive = false;
			// The field is set directly, so no change notification is raised for the new empty
			// collection.
			_searchResults = new ObservableCollection<SearchResultViewModel>();
			_searchTerm = null;

			if (LocaleAppComponent != null)
			{
				// Removing before adding keeps a single subscription across repeated Refresh
				// calls.
				LocaleAppComponent.CultureChanged -= OnCultureChanged;
				LocaleAppComponent.CultureChanged += OnCultureChanged;
			}

			_commercialService.MallConnectionChanged += OnMallConnectionChanged;

			CreateCommands();
			_searchLocked = false;
		}

		private bool IsVisibleInProductSearch(DeviceFamily deviceFamily)
		{
			ValueWithUnit value = ProductService.GetArticlePropertyValue(deviceFamily.Name, "HideInProductSearch");
			// A family is shown when the property is missing or equals false; any other value
			// hides it.
			return value.IsNull || value == ValueWithUnit.Create(false);
		}

		private void RefreshDeviceTypes()
		{
			if (SelectedDeviceFamily == AllFamiliesSelector)
			{
				// With all families selected there is no type filter: the list is empty and the
				// type is set to the all-types sentinel.
				DeviceTypes = new List<string>();
				SelectedDeviceType = AllTypesSelector;
			}
			else
			{
				// Types whose HideInProductSearch value is true are left out; a missing value
				// counts as false.
				var deviceTypes = ProductService.GetDeviceTypes(DeviceFamilyMapping[SelectedDeviceFamily], EditionsFilterMode.ReleasedOnly)
					.Where(dt => !ProductService.GetPropertyValueById(dt.Name, "HideInProductSearch", false).AsBool());
				var deviceTypeSearchValues = new List<string> { AllTypesSelector };

				DeviceTypes = deviceTypeSearchValues.Concat(deviceTypes.Select(dt => dt.Name)).ToList();
				// Selecting the all-types entry goes through the SelectedDeviceType setter, which
				// starts a search unless Refresh holds the lock.
				SelectedDeviceType = DeviceTypes.First();
			}

			RaisePropertyChanged(() => HasDeviceTypes);
		}

		private void RefreshMoreResultsButtonVisibility(int totalSearchCount)
		{
			// Runs as a continuation on the default scheduler, so it goes through the dispatcher.
			// For example, 40 total hits with 30 shown gives true.
			Application.Current.Dispatcher.Invoke(() => HasMoreResults = totalSearchCount > SearchResults.Count);
		}

		private void RefreshSearchCommand()
		{
			if (PerformSearchCommand == null)
			{
				return;
			}

			PerformSearchCommand.RaiseCanExecuteChanged();
			RaisePropertyChanged(() => EmptySearchResultsText);
		}

		private void RefreshSearchResults(AdvancedSearchResult searchResult, string familyFilter, string deviceTypeFilter)
		{
			if (searchResult == null)
			{
				return;
			}

			// Each batch gets a new token source, which replaces the one that
			// OnPerformSearchExecute cancels. The lambdas use the token of this batch.
			_tokenSource = new CancellationTokenSource();
			var token = _tokenSource.Token;
			// The scheduler is captured from the calling thread, which must have a synchronization
			// context (the UI thread here); FromCurrentSynchronizationContext throws when there is
			// none.
			TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			try
			{
				// The conversion runs on a pool thread. UpdateSearchResults is continued on the
				// captured UI scheduler, and the later steps run on the default scheduler. All of
				// them see the token of this batch.
				Task.Factory.StartNew(() => SearchResultsToViewModels(searchResult, token), token)
					.ContinueWith(taskResult => UpdateSearchResults(_searchTerm, taskResult, token), taskScheduler)
					.ContinueWith(taskResult => SetStatistics(_searchTerm, familyFilter, deviceTypeFilter, token), token)
					.ContinueWith(taskResult => RefreshMoreResultsButtonVisibility(searchResult.TotalCount), token)
					.ContinueWith(taskResult => OnSearchFinished(), token)
					.ExceptionHandler(_logger, this);
			}
			catch (Exception ex)
			{
				// Only exceptions thrown while building the chain reach this catch, because
				// nothing here waits on the tasks.
				if (ex is AggregateException)
				{
					(ex as AggregateException).Handle(_ => true);
				}

				_logger.Info(ex, ex);
			}
		}

		public override void Reset()
		{
			DeviceChooserActive = false;
			SelectedDeviceType = null;
			// The field is set directly, so no OfflineMode notification is raised.
			_offlineMode = false;
			if (LocaleAppComponent != null)
			{
				LocaleAppComponent.CultureChanged -= OnCultureChanged;
			}
			_commercialService.MallConnectionChanged -= OnMallConnectionChanged;
		}

		private IEnumerable<SearchResultViewModel> SearchResultsToViewModels(AdvancedSearchResult advancedSearchResult, CancellationToken currentCancellationToken)
		{
			var results = new List<SearchResultViewModel>();
			foreach (var asr in advancedSearchResult.SearchResultItems)
			{
				// Cancellation is checked for each item, so a superseded batch stops converting
				// early.
				if (currentCancellationToken.IsCancellationRequested)
				{
					break;
				}
				var vm = new SearchResultViewModel(_core, this, asr, advancedSearchResult.ApplicationUrl);
				results.Add(vm);
			}

			if (currentCancellationToken.IsCancellationRequested)
			{
				// A cancelled batch returns the shown collection unchanged and appends nothing.
				return SearchResults;
			}

			// The collection is replaced rather than changed in place, on the UI thread, so the
			// SearchResults and EmptySearchResults notifications fire. Earlier pages are kept, and
			// StartSearch empties the list before a new term.
			Application.Current.Dispatcher.Invoke(() => SearchResults = new ObservableCollection<SearchResultViewModel>(SearchResults.Concat(results)));

			return SearchResults;
		}

		private void SetStatistics(string originalSearchString, string familyFilter, string deviceTypeFilter, CancellationToken token)
		{
			// Statistics are recorded only for a non-empty term that is still current and for a
			// batch that was not cancelled.
			if (string.IsNullOrEmpty(originalSearchString) || originalSearchString != _searchTerm || token.IsCancellationRequested)
			{
				return;
			}

			var filters = new List<string>();

			if (!string.IsNullOrEmpty(familyFilter))
			{
				filters.Add(familyFilter);
			}
			if (!string.IsNullOrEmpty(deviceTypeFilter))
			{
				filters.Add(deviceTypeFilter);
			}

			var parameter = new Dictionary<string, string>
			{
				{ "SearchInput", originalSearchString }
			};
			if (filters.Any())
			{
				// Active filters are joined with semicolons: family F and type T give "F;T". The
				// key is left out when no filter is active.
				parameter.Add("SearchFilter", string.Join(";", filters));
			}

			_statisticsService.RecordAsync(GlobalConstants.StatisticsEventIds.ProductsAD, parameter);
		}

		public void StartSearch(string searchTerm)
		{
			_searchTerm = searchTerm;
			// A fresh collection keeps results from the previous term from being joined to the new
			// ones.
			SearchResults = new ObservableCollection<SearchResultViewModel>();
			ExecutePerformSearchCommand();
		}

		private void UpdateSearchCountText(SearchContext searchContext)
		{
			if (searchContext == null)
			{
				throw new ArgumentNullException(nameof(searchContext));
			}

			// The duration is turned from milliseconds to seconds and rounded to two places: 1234
			// ms gives 1.23.
			var duration = Math.Round(searchContext.SearchResult.Duration.As(Unit.MilliSecond).AsUnit(Unit.Second).AsDouble(), 2);

			ResultCountText = string.Format(TextProvider.GetText(ResultCountAndTime), searchContext.SearchResult.TotalCount, duration);
			// Offline mode is shown when the result came from the Tst source.
			OfflineMode = searchContext.Source == SearchSources.Tst;
		}

		private void UpdateSearchResults(string resultSearchString, Task<IEnumerable<SearchResultViewModel>> newSearchResults, CancellationToken token)
		{
			// Results are discarded if the term changed or the batch was cancelled or faulted. In
			// that case SearchIsRunning is reset here unless the batch was cancelled, since the
			// request that cancelled it has taken it over.
			if (resultSearchString != _searchTerm || token.IsCancellationRequested || newSearchResults.IsCanceled || newSearchResults.IsFaulted)
			{
				if (!token.IsCancellationRequested)
				{
					SearchIsRunning = false;
				}
				return;
			}

			// The UI is updated through the dispatcher, and NoLocalSearchResults is raised because
			// it is computed and has no setter.
			Application.Current.Dispatcher.Invoke(() =>
			{
				SearchIsRunning = false;
				RaisePropertyChanged(() => NoLocalSearchResults);
			});
		}
	}
}
