/*
 * Runs product searches against the online TstCloud search API or against the local Mlfb search
 * service, and wraps the result in a SearchContext tagged with its source. The local search is
 * used when there is no internet connection or when the online call yields nothing.
 * GetSearchResult is the entry point: it checks the page number, tests connectivity, builds the
 * query URL from the term, page, UI language and selected device type, and falls back to the local
 * search. The class also holds the services and current project used by the search helpers, plus a
 * price dictionary whose replacement raises MallPricesChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.Search;
using Cyravex.Base.Web;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.TstCloud.Business.ProjectionEntities;
using Cyravex.TstCloud.Business.Web.Helpers;
using Cyravex.TstCloud.Business.Web.Models.Search;
using Cyravex.Windows.Clipboard;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.ProductSearch.ValueObjects
{
	internal class ProductSearchCore
	{
		/// <summary>
		/// Page size for the local search only; the online URL carries no page size.
		/// </summary>
		public const int OfflinePageSize = 15;

		private const string SearchTermParameter = "?searchTerm=";
		private const string PageParameter = "&page=";
		private const string LanguageCodeParameter = "&languageCode=";
		private const string SelectedDeviceTypeId = "&selectedDeviceTypeId=";

		/// <summary>
		/// Starts empty rather than null, so readers get an empty dictionary until prices are
		/// assigned.
		/// </summary>
		private Dictionary<string, CommercialData> _mallPrices = new Dictionary<string, CommercialData>();

		/// <summary>
		///     Constructor
		/// </summary>
		public ProductSearchCore(Project currentProject, IProductService productService, ILocaleAppComponent localeAppComponent,
			ILocaleTextService localeTextService, ILogger logger, IMessenger messenger, INavigationManager navigationManager,
			IMlfbSearchService mlfbSearchService, ISolutionGraph solutionGraph, IClipboard clipboardService,
			ITextProvider<string> textProvider, IStatisticsService statisticsService, IConnectionService connectionService,
			ICommercialService commercialService)
		{
			CurrentProject = currentProject;
			Logger = logger;
			Messenger = messenger;
			NavigationManager = navigationManager;
			MlfbSearchService = mlfbSearchService;
			SolutionGraph = solutionGraph;
			ProductService = productService;
			LocaleAppComponent = localeAppComponent;
			LocaleTextService = localeTextService;
			ClipboardService = clipboardService;
			TextProvider = textProvider;
			StatisticsService = statisticsService;
			ConnectionService = connectionService;
			CommercialService = commercialService;
		}

		public IClipboard ClipboardService { get; }

		public ICommercialService CommercialService { get; }

		public IConnectionService ConnectionService { get; }

		public Project CurrentProject { get; set; }

		public ILocaleAppComponent LocaleAppComponent { get; }

		public ILocaleTextService LocaleTextService { get; }

		public ILogger Logger { get; }

		public Dictionary<string, CommercialData> MallPrices
		{
			get { return _mallPrices; }
			// Assigning null stores null but raises no event. Any non-null assignment raises
			// MallPricesChanged, even when the same dictionary is assigned again.
			set
			{
				_mallPrices = value;
				if (value == null) return;

				MallPricesChanged?.Invoke();
			}
		}

		public IMessenger Messenger { get; }

		public IMlfbSearchService MlfbSearchService { get; }

		public INavigationManager NavigationManager { get; }

		public IProductService ProductService { get; }

		public ISolutionGraph SolutionGraph { get; }

		public IStatisticsService StatisticsService { get; }

		public ITextProvider<string> TextProvider { get; }

		public event Action MallPricesChanged;

		/// <summary>
		/// Example: term "abc", page 2, English culture and no selected device give the
		/// Api/Search/Search base URL plus
		/// "?searchTerm=abc&amp;page=2&amp;languageCode=en&amp;selectedDeviceTypeId=", with an
		/// empty value at the end.
		/// </summary>
		private string CreateGetAdvancedSearchResultUrl(string searchTerm, int page, Device selectedDevice)
		{
			var pageParameter = PageParameter + page;
			var languageCodeParameter = LanguageCodeParameter + LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName;

			var encodedSearchTerm = WebUrlHelper.EncodeUrl(searchTerm);
			var getAdvancedSearchResultUrl = ConnectionService.GetTstCloudUrl("Api/Search/Search");
			return getAdvancedSearchResultUrl + SearchTermParameter + encodedSearchTerm + pageParameter + languageCodeParameter
				   + SelectedDeviceTypeId + selectedDevice?.DeviceTypeId;
		}

		private SearchContext GetAdvancedSearchResult(string url)
		{
			AdvancedSearchResult result = null;
			// The request is run and waited on, so the caller blocks until it completes. result
			// stays null if the Then callback never runs.
			ConnectionService.MakeGet(url)
				.Then<AdvancedSearchResult>((response, searchResult) =>
				{
					result = searchResult;
				}).RunAsync().Wait();

			// Returning null tells GetSearchResult to fall back to the local search.
			return result != null ? new SearchContext(SearchSources.TstCloud) {SearchResult = result} : null;
		}

		/// <summary>
		/// The family and device type filters are used only by this local search.
		/// </summary>
		private SearchContext GetBasicSearchResult(string searchTerm, string familyFilter, string deviceTypeFilter, int page)
		{
			var searchResults = MlfbSearchService.CompareWithSearchString(searchTerm, familyFilter, deviceTypeFilter,
				OfflinePageSize, page).ToList();
			var advancedSearchResult = new AdvancedSearchResult
			{
				SearchTerm = searchTerm,
				SearchResultItems = new List<AdvancedSearchResultItem>()
			};

			// When nothing matches, a Tst context with zero items and TotalCount at its default is
			// still returned.
			if (!searchResults.Any())
			{
				return new SearchContext(SearchSources.Tst) {SearchResult = advancedSearchResult};
			}

			// The overall count is read from the first row's TotalCount.
			advancedSearchResult.TotalCount = searchResults[0].TotalCount;

			var cultureInfo = LocaleAppComponent.CurrentCulture;
			// Name sets let each hit be classified without further service calls per row.
			var deviceTypeNames = ProductService.GetAllDeviceTypes(EditionsFilterMode.None).Select(dt => dt.Name).ToHashSet();
			var deviceFamilyNames = ProductService.GetAllDeviceFamilies().Select(df => df.Name).ToHashSet();

			foreach (var searchResult in searchResults)
			{
				var mlfb = searchResult.Mlfb;
				var articleText = ProductService.GetArticleText(mlfb, cultureInfo);
				var resultType = "Article";
				List<string> deviceTypeNamesList = null;

				// A hit whose Mlfb equals a family name counts as a family, which takes precedence
				// over a type name. Any other hit is an article and gets the display texts of its
				// device types, for outgoing products only.
				if (deviceFamilyNames.Contains(mlfb))
				{
					resultType = "DeviceFamily";
				}
				else if (deviceTypeNames.Contains(mlfb))
				{
					resultType = "DeviceType";
				}
				else
				{
					var deviceTypes = ProductService.GetDeviceTypesForArticle(mlfb, EditionsFilterMode.ProductsOutgoingOnly);
					deviceTypeNamesList =
						deviceTypes.Select(dt => dt.ProductType).Select(deviceType => ProductService.GetDeviceTypeText(deviceType, cultureInfo)).ToList();
				}

				// ImageUrl is always null for local results, and DeviceTypeNamesList is filled
				// only for articles.
				advancedSearchResult.SearchResultItems.Add(new AdvancedSearchResultItem
				{
					Id = mlfb,
					Name = articleText,
					Type = resultType,
					ImageUrl = null,
					DeviceTypeNamesList = deviceTypeNamesList
				});
			}

			return new SearchContext(SearchSources.Tst) {SearchResult = advancedSearchResult};
		}

		private SearchContext GetBasicSearchResultWithTime(string searchTerm, string deviceFamily, string deviceType, int page)
		{
			var stopWatch = new Stopwatch();

			stopWatch.Start();
			var searchContext = GetBasicSearchResult(searchTerm, deviceFamily, deviceType, page);
			stopWatch.Stop();
			// Duration in milliseconds is set only on the local path.
			searchContext.SearchResult.Duration = stopWatch.ElapsedMilliseconds;
			return searchContext;
		}

		/// <summary>
		///     Return an adavnced search result if the online server could be called.
		///     Else return the search result from the MLFB-String search
		/// </summary>
		/// <param name="searchTerm">Term what is to be searched.</param>
		/// <param name="deviceFamily">Filter used only by the basic search</param>
		/// <param name="deviceType">Filter used only by the basic search</param>
		/// <returns>A advanced search result or a basic search result as advanced search result.</returns>
		public SearchContext GetSearchResult(string searchTerm, string deviceFamily, string deviceType, int page = 1)
		{
			// Pages are 1-based; 0 or a negative page throws before any connection check.
			if (page < 1)
			{
				throw new ArgumentException("Page smaller than 1");
			}

			// Without internet the local search runs directly, skipping the URL building and the
			// service locator lookup.
			if (!ConnectionService.CheckInternetConnection())
			{
				return GetBasicSearchResultWithTime(searchTerm, deviceFamily, deviceType, page);
			}

			// The device from DevicesSelectedState narrows the online search. When it is null,
			// selectedDeviceTypeId is sent empty.
			var selectedDevice = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>().GetState<DevicesSelectedState>().Device;
			var getAdvancedSearchResultUrl = CreateGetAdvancedSearchResultUrl(searchTerm, page, selectedDevice);

			// If the online call returns no result, the local search runs with the same term,
			// filters and page.
			return GetAdvancedSearchResult(getAdvancedSearchResultUrl)
				   ?? GetBasicSearchResultWithTime(searchTerm, deviceFamily, deviceType, page);
		}
	}

	/// <summary>
	/// Pairs a search result with the source it came from.
	/// </summary>
	internal class SearchContext
	{
		public SearchContext(SearchSources source)
		{
			Source = source;
		}

		public AdvancedSearchResult SearchResult { get; set; }

		public SearchSources Source { get; }
	}

	/// <summary>
	/// TstCloud marks results from the online API; Tst marks results from the local Mlfb search.
	/// </summary>
	public enum SearchSources
	{
		TstCloud,
		Tst
	}
}
