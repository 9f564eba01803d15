/*
 * Fetches prices, currencies and descriptions for order numbers (mlfb) from an online mall and
 * keeps them in the shared commercial data cache keyed by mlfb. It has two sources. After
 * ConnectWithMall stores single sign-on cookies, lookups go through a JSON web API: GetApiUrls
 * splits the numbers into length-limited URLs, RequestData downloads each one, and
 * WriteMallProductsToCache stores the results. Without cookies, lookups use an ApiPortService
 * client that the constructor probes and that answers through completion events. Each public
 * lookup checks the token path first, then the cache, then the service client. A failed request
 * clears the login state between MallConnectionChanging and MallConnectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cyravex.Base.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Commercial;
using Cyravex.Cache;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.SelectionTool.Platform.MallService;
using Cyravex.ServiceLocation;
using Cyravex.Threading.Tasks;
using Cyravex.Windows;
using Cyravex.Windows.ApplicationTermination;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
	/// <summary>
	/// Implements ICommercialService. Login state (_ssoCookies, _isMember, _username) and the
	/// service client are mutable fields shared by synchronous calls, thread pool tasks and
	/// completion handlers, with no lock around them.
	/// </summary>
	public class CommercialMallService : ICommercialService
	{
		/// <summary>
		/// Base address of the product web API; GetApiUrls appends the language and the indexed
		/// article numbers to it.
		/// </summary>
		public static readonly string MallApiUrl = Cyravex.Base.Settings.WebConnectionConstants.GetRootUrlPath(isHttps: true) + "/mall/webapi/TiaSelectionToolApi/Product?";

		private const string MallCartFile = "MallExport.html";

		/// <summary>
		/// Upper bound on a generated batch URL's length; GetApiUrls keeps each URL strictly below
		/// it.
		/// </summary>
		private const int MaxUrlLength = 1100;

		/// <summary>
		/// Start of the CAx export URL; GetCaxContentStream appends the language and a frame flag
		/// to it.
		/// </summary>
		private const string CaxExportBaseUrl = "https://support.vendor.example/caxorder/EditShoppingCart.aspx?step=1";

		private readonly Ca01StartupData _ca01Data;

		private readonly string _catalogMode;

		/// <summary>
		/// True only if the constructor reached the URL and the service probe answered. It is
		/// readonly, so it cannot change after construction, unlike _service.
		/// </summary>
		private readonly bool _connected;

		private readonly string _sessionId;

		/// <summary>
		/// Set only by the CA01 constructor, which subscribes it for application shutdown.
		/// </summary>
		private readonly IApplicationTerminationObserver _terminationObserver;

		private readonly IApplicationTerminationService _terminationService;

		private readonly string _url;

		private IAppSettings _appSettings;

		private ICacheAppComponent _cacheAppComponent;

		private bool _isMember;

		private string _language;

		private ILogger _logger;

		private CancellationTokenSource _priceCancellationToken;

		private IProductService _productService;

		/// <summary>
		/// Lazily created scheduler with a concurrency of 1. Continuations queued on it run one
		/// after another.
		/// </summary>
		private ConcurrencyRestrictionTaskScheduler _scheduler;

		private ApiPortService _service;

		/// <summary>
		/// Cookies from the mall login. Null means not logged in; non-null sends lookups to the web
		/// API path and makes IsConnected true.
		/// </summary>
		private CookieContainer _ssoCookies;

		private TaskFactory _taskFactory;

		private string _username;

		/// <summary>
		/// Address requested by CheckInternetConnectionInternal to test whether the mall is
		/// reachable.
		/// </summary>
		private readonly string _mallApiTestUrl = WebConnectionConstants.GetServerTestUrl();

		private readonly object _onlineStatusLock = new object();

		/// <summary>
		/// Time of the last reachability check and its result. It starts at DateTime.MinValue, so
		/// the first CheckInternetConnection always runs a real check.
		/// </summary>
		private Tuple<DateTime, bool> _onlineStatus = Tuple.Create(DateTime.MinValue, item2: false);

		/// <summary>
		/// True when a URL was given but the connection check or the service probe failed. False
		/// when no URL was given at all, as in CA01 mode.
		/// </summary>
		private bool _isConnectionBroken;

		public CookieContainer CommercialCookies => _ssoCookies;

		public bool IsSiemensIntranet => CommercialHelper.IsStartedInIntranet(_logger);

		protected ILogger Logger => _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>());

		private ConcurrencyRestrictionTaskScheduler Scheduler
		{
			get
			{
				if (_scheduler == null)
				{
					_scheduler = new ConcurrencyRestrictionTaskScheduler(1);
				}
				return _scheduler;
			}
		}

		private TaskFactory TaskFactory
		{
			get
			{
				if (_taskFactory == null)
				{
					_taskFactory = new TaskFactory(Scheduler);
				}
				return _taskFactory;
			}
		}

		/// <summary>
		/// Raised after login state or service availability has changed. MallConnectionChanging is
		/// raised before the change.
		/// </summary>
		public event Action MallConnectionChanged;

		public event Action MallConnectionChanging;

		public event Action<CommercialChangedEventArgs> ProgessChanged;

		/// <summary>
		/// Builds the service URL, tests it and probes the service client. LoadServices runs on
		/// every path because later calls read the cache, settings and product service it sets. A
		/// null or empty url leaves _url null, so the client is never created.
		/// </summary>
		public CommercialMallService(string url, string sessionId, string catalogMode, string language, string region)
		{
			_url = AdaptUrl(url);
			_sessionId = sessionId;
			_catalogMode = catalogMode;
			_language = language;
			// Membership first comes from the catalog mode, and is cleared below if the connection
			// fails.
			_isMember = IsCatalogModeMember(catalogMode);
			_connected = CheckConnection(_url);
			if (_url != null && !_connected)
			{
				_isConnectionBroken = true;
			}
			else
			{
				_isConnectionBroken = false;
			}
			if (!_connected)
			{
				_isMember = false;
			}
			if (_connected)
			{
				_service = new ApiPortService
				{
					Url = _url,
					CookieContainer = new CookieContainer()
				};
				if (_service != null)
				{
					try
					{
						IWebProxy defaultWebProxy = WebRequest.DefaultWebProxy;
						defaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
						// The default proxy, with the user's network credentials, is used only
						// when it does not bypass the service URL.
						if (!defaultWebProxy.IsBypassed(new Uri(_url)))
						{
							_service.Proxy = defaultWebProxy;
						}
						// The session id travels as a JSESSIONID cookie on every service call.
						_service.CookieContainer.Add(new Uri(_url), new Cookie("JSESSIONID", _sessionId));
						// Probes the service with an empty order number and a 2 second timeout,
						// then restores the previous timeout. Any exception means the service is
						// treated as unavailable.
						int timeout = _service.Timeout;
						_service.Timeout = 2000;
						_service.getCommercialData("");
						_service.Timeout = timeout;
					}
					catch (Exception ex)
					{
						Logger.Warning(new Exception("Commercial services could not started, because connection could not be established. The connection is tested by using a standard query. If this does not answer in a specified time, then this error message is generated.", ex), this);
						_connected = false;
						_isConnectionBroken = true;
						_isMember = false;
						// The SOAP client is dropped, and the cache, settings and product service
						// are still loaded before returning.
						_service = null;
						LoadServices();
						return;
					}
				}
				// The completion handlers are attached only after a successful probe. Their
				// callbacks come back through each call's user state.
				_service.getCommercialDataCompleted += OnCommercialDataCompleted;
				_service.getCommercialDataListCompleted += OnCommercialDataListCompleted;
				_service.keepAliveCompleted += OnKeepAliveCompleted;
			}
			else
			{
				Logger.Warning("CommercialMallService not available", this);
				_service = null;
			}
			LoadServices();
			_logger.Info("CommercialMallService url: " + _url, this);
			// Only whether a session id is present is logged, never its value.
			_logger.Info("CommercialMallService sessionId: " + (string.IsNullOrEmpty(_sessionId) ? "<none>" : "<set>"), this);
		}

		/// <summary>
		/// CA01 mode has no service URL, so the chained constructor leaves _service null and
		/// _isConnectionBroken false. This constructor also registers for application termination
		/// at order 99.
		/// </summary>
		public CommercialMallService(Ca01StartupData ca01StartupData)
			: this(string.Empty, string.Empty, "CA01", ca01StartupData.Language, string.Empty)
		{
			_ca01Data = ca01StartupData;
			_terminationService = ServiceLocator.Current.GetInstance<IApplicationTerminationService>();
			_terminationObserver = _terminationService.CreateObserver();
			_terminationObserver.PublisherNotification += OnApplicationTermination;
			_terminationService.Subscribe(_terminationObserver, 99, Cyravex.Windows.Threading.AsynchronousPublisher.CallMode.RunOrdered);
		}

		/// <summary>
		/// Appends the service path to the base URL. A null or empty base gives null, which
		/// CheckConnection treats as not connected.
		/// </summary>
		private static string AdaptUrl(string baseUrl)
		{
			if (string.IsNullOrEmpty(baseUrl))
			{
				return null;
			}
			return baseUrl + "/service/1.0";
		}

		/// <summary>
		/// Adds an entry only if its mlfb is not cached yet. An existing entry is never replaced,
		/// so the first value stored for a number stays.
		/// </summary>
		private void AddToCache(CommercialData commercialData)
		{
			if (commercialData != null && !_cacheAppComponent.CommercialDataCache.ContainsKey(commercialData.Mlfb))
			{
				_cacheAppComponent.CommercialDataCache.Add(commercialData.Mlfb, commercialData);
			}
		}

		/// <summary>
		/// Only opens the given file with its associated program and records an order list export
		/// statistic. The order list dictionary is not read here. An empty file with openFile set
		/// returns before anything is recorded.
		/// </summary>
		public void AddToCartOffline(string file, Dictionary<string, int> orderListDictionary, bool openFile)
		{
			if (string.IsNullOrEmpty(file) && openFile)
			{
				return;
			}
			try
			{
				if (openFile)
				{
					Process.Start(file);
				}
				UpdateStatistics();
			}
			catch (Exception ex)
			{
				_logger?.Error(ex, this);
			}
		}

		/// <summary>
		/// Short-circuits on the first uncached number. An empty sequence gives true.
		/// </summary>
		public bool AllCommercialDatasExistInCache(IEnumerable<string> mlfbs)
		{
			return mlfbs.All(CommercialDataExistingsInCache);
		}

		/// <summary>
		/// Sends a plain request with a 2 second timeout. Any response counts as reachable; any
		/// exception counts as unreachable and is logged as a warning.
		/// </summary>
		private bool CheckConnection(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			WebResponse webResponse = null;
			try
			{
				WebRequest webRequest = WebRequest.Create(url);
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Timeout = 2000;
				webResponse = webRequest.GetResponse();
				return true;
			}
			catch (Exception innerException)
			{
				Logger.Warning(new Exception("Internet connection is broken. Look at inner exception.", innerException), this);
				return false;
			}
			finally
			{
				webResponse?.Close();
			}
		}

		/// <summary>
		/// Caches the reachability result for 10 seconds under a lock. For example, calls 3 s and 9
		/// s after a check reuse its result, while a call 11 s after it runs a new request that can
		/// take up to 20 s.
		/// </summary>
		public bool CheckInternetConnection()
		{
			lock (_onlineStatusLock)
			{
				if (DateTime.Now.Subtract(_onlineStatus.Item1).TotalSeconds > 10)
				{
					bool item = CheckInternetConnectionInternal();
					_onlineStatus = Tuple.Create(DateTime.Now, item);
				}
				return _onlineStatus.Item2;
			}
		}

		/// <summary>
		/// Requests the test URL with the application user agent. Only status 200 counts as online.
		/// </summary>
		private bool CheckInternetConnectionInternal()
		{
			HttpWebResponse httpWebResponse = null;
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_mallApiTestUrl);
				httpWebRequest.UserAgent = GetUserAgent();
				httpWebRequest.Timeout = 20000;
				httpWebResponse = (httpWebRequest.GetResponse() as HttpWebResponse);
				return httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK;
			}
			catch (WebException ex)
			{
				// A WebException that carries an HTTP response means the server answered with an
				// error, so the login state is reset. One without a response, such as a name
				// resolution failure, just returns false and keeps the login.
				if (ex.Response is HttpWebResponse)
				{
					MallConnectionChanging?.Invoke();
					string message = $"Internet connection is broken (URL: {_mallApiTestUrl} | User-Agent: {GetUserAgent()}). Look at inner exception.";
					_logger.Error(new Exception(message, new Exception(ex.GetResponseMessage(), ex)), this);
					_ssoCookies = null;
					_isMember = false;
					_username = string.Empty;
					MallConnectionChanged?.Invoke();
				}
				return false;
			}
			catch (Exception ex)
			{
				MallConnectionChanging?.Invoke();
				string message = $"Internet connection is broken (URL: {_mallApiTestUrl} | User-Agent: {GetUserAgent()}). Look at inner exception.";
				_logger.Warning(new Exception(message, ex), this);
				_ssoCookies = null;
				_isMember = false;
				_username = string.Empty;
				MallConnectionChanged?.Invoke();
				return false;
			}
			finally
			{
				httpWebResponse?.Close();
			}
		}

		private bool CommercialDataExistingsInCache(string mlfb)
		{
			return _cacheAppComponent.CommercialDataCache.ContainsKey(mlfb);
		}

		/// <summary>
		/// Changing is raised even when the cookies are null or not a CookieContainer, but Changed
		/// is then never raised. On success the language becomes the culture's two-letter code and
		/// the user counts as a member.
		/// </summary>
		public void ConnectWithMall(object cookies, CultureInfo currentCulture, string username)
		{
			MallConnectionChanging?.Invoke();
			if (cookies == null)
			{
				return;
			}
			_ssoCookies = (cookies as CookieContainer);
			if (_ssoCookies == null)
			{
				return;
			}
			_username = username;
			_language = currentCulture.TwoLetterISOLanguageName;
			_isMember = true;
			MallConnectionChanged?.Invoke();
		}

		/// <summary>
		/// A service result without a price becomes a placeholder with empty currency and
		/// description, price 0 and price quantity 1. AddToCache then stores it like a real price,
		/// so that number is not requested again.
		/// </summary>
		private CommercialData CreateCommercialData(CommercialDataType commercialDataType)
		{
			string mlfb = commercialDataType.mlfb;
			if (commercialDataType.price.HasValue)
			{
				int priceQuantity = OrderQuantityHelper.GetPriceQuantity(_productService, mlfb);
				return new CommercialData(mlfb, commercialDataType.currency, commercialDataType.description, commercialDataType.price.Value, priceQuantity);
			}
			return new CommercialData(mlfb, "", "", 0.0, 1);
		}

		/// <summary>
		/// Runs the synchronous token lookup for one number on the default task scheduler. It then
		/// reports the cached result, if any, and always ends with 1 of 1 progress.
		/// </summary>
		private void CreateCommercialDataFromTokenAsync(string mlfb, Action<CommercialData> action)
		{
			if (!string.IsNullOrEmpty(mlfb))
			{
				Task.Factory.StartNew(delegate
				{
					CreateCommercialDataFromTokenSync(mlfb);
				}).ContinueWith(delegate(Task taskResult)
				{
					// The field is read when the continuation runs, so it sees whatever token
					// source the most recent lookup installed.
					if (_priceCancellationToken != null && _priceCancellationToken.Token.IsCancellationRequested)
					{
						RaiseProgessChanged(1, 1);
					}
					else
					{
						if (action != null)
						{
							CommercialData commercialData = GetCommercialDatasFromCache(new string[1]
							{
								mlfb
							}).FirstOrDefault();
							if (commercialData != null)
							{
								action(commercialData);
							}
						}
						RaiseProgessChanged(1, 1);
					}
				});
			}
		}

		/// <summary>
		/// Cancels any token lookup still running and installs a new token source. An older loop
		/// therefore stops before its next URL, while a request already sent still completes.
		/// Progress counts articles, summing each URL's article count as it is done.
		/// </summary>
		private void CreateCommercialDataFromTokenSync(params string[] mlfbs)
		{
			if (mlfbs == null)
			{
				return;
			}
			_priceCancellationToken?.Cancel();
			_priceCancellationToken = new CancellationTokenSource();
			CancellationToken token = _priceCancellationToken.Token;
			try
			{
				RaiseProgessChanged(0, mlfbs.Length);
				// Null or empty entries in mlfbs are dropped by GetApiUrls, but the progress total
				// still counts them.
				IDictionary<string, int> apiUrls = GetApiUrls(_language, mlfbs);
				int processedCount = 0;
				foreach (KeyValuePair<string, int> item in from url in apiUrls
					where !string.IsNullOrEmpty(url.Key)
					select url)
				{
					if (token.IsCancellationRequested)
					{
						break;
					}
					RequestData(item.Key);
					processedCount += item.Value;
					RaiseProgessChanged(processedCount, mlfbs.Length);
				}
			}
			catch (Exception innerException)
			{
				_logger.Error(new Exception("Could not request commercial data. Look at inner Exception.", innerException), this);
			}
		}

		/// <summary>
		/// Copies the numbers before starting so the caller's sequence is enumerated only once.
		/// Duplicates are removed for the request but kept for the cache read, so the callback gets
		/// one result per requested entry. The continuation runs on the single-threaded Scheduler
		/// and raises 100 of 100 progress only when cancelled or when a callback is given.
		/// </summary>
		private void CreateCommercialDatasFromTokenAsync(Action<IEnumerable<CommercialData>> action, IEnumerable<string> mlfbs)
		{
			List<string> orderNumbers = mlfbs.ToList();
			Task.Factory.StartNew(delegate
			{
				CreateCommercialDataFromTokenSync(orderNumbers.Distinct().ToArray());
			}).ContinueWith(delegate(Task taskResult)
			{
				if (_priceCancellationToken != null && _priceCancellationToken.Token.IsCancellationRequested)
				{
					RaiseProgessChanged(100, 100);
				}
				else if (action != null)
				{
					IEnumerable<CommercialData> commercialDatasFromCache = GetCommercialDatasFromCache(orderNumbers);
					if (commercialDatasFromCache != null)
					{
						action(commercialDatasFromCache);
					}
					RaiseProgessChanged(100, 100);
				}
			}, Scheduler);
		}

		/// <summary>
		/// Returns null when there is no URL or no login cookies, and RequestData then skips the
		/// request. The request asks for JSON, sends the login cookies and waits up to 30 s.
		/// </summary>
		private HttpWebRequest DefineRequest(string url, CookieContainer ssoCookies)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}
			if (ssoCookies == null)
			{
				return null;
			}
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
			httpWebRequest.Accept = "application/x-json";
			httpWebRequest.UserAgent = GetUserAgent();
			httpWebRequest.CookieContainer = ssoCookies;
			httpWebRequest.Timeout = 30000;
			IWebProxy defaultWebProxy = WebRequest.DefaultWebProxy;
			defaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
			if (defaultWebProxy.IsBypassed(new Uri(url)))
			{
				return httpWebRequest;
			}
			httpWebRequest.Proxy = defaultWebProxy;
			_logger.Info("Request needs a proxy. In general, this is not required.", this);
			return httpWebRequest;
		}

		/// <summary>
		/// T must have a public parameterless constructor because of Activator.CreateInstance. The
		/// JSON text is encoded as UTF-16, which the JSON serializer accepts, and any failure is
		/// rethrown with the full JSON text in the message.
		/// </summary>
		private static T Deserialize<T>(string json)
		{
			try
			{
				T val = (T)Activator.CreateInstance(typeof(T));
				MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json));
				val = (T)new DataContractJsonSerializer(val.GetType()).ReadObject(stream);
				stream.Close();
				return val;
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("There was an error deserializing the object of type {0}{1}JSON:{2}{3}", "T", Environment.NewLine, Environment.NewLine, json), ex);
			}
		}

		/// <summary>
		/// An empty logoutUrl throws before any event is raised. Once past that check, the finally
		/// block always clears cookies, membership and user name and raises MallConnectionChanged,
		/// even when no cookies were set or the logout request failed.
		/// </summary>
		public void DisconnectWithMall(string logoutUrl)
		{
			if (string.IsNullOrEmpty(logoutUrl))
			{
				throw new ArgumentNullException("logoutUrl");
			}
			WebResponse webResponse = null;
			try
			{
				MallConnectionChanging?.Invoke();
				if (_ssoCookies == null)
				{
					return;
				}
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(logoutUrl);
				httpWebRequest.UserAgent = GetUserAgent();
				httpWebRequest.Timeout = 5000;
				httpWebRequest.CookieContainer = _ssoCookies;
				webResponse = httpWebRequest.GetResponse();
			}
			catch (Exception innerException)
			{
				_logger.Error(new Exception("Unable to disconnect from mall. Look at inner Exception", innerException), this);
			}
			finally
			{
				_ssoCookies = null;
				_isMember = false;
				_username = string.Empty;
				webResponse?.Close();
				MallConnectionChanged?.Invoke();
			}
		}

		/// <summary>
		/// Maps each batch URL to the number of articles in it. It returns null for null input or a
		/// language that is not exactly two characters. With no non-empty numbers the result is the
		/// bare base URL with count 0.
		/// </summary>
		public IDictionary<string, int> GetApiUrls(string language, params string[] mlfbs)
		{
			if (mlfbs == null)
			{
				return null;
			}
			if (string.IsNullOrEmpty(language) || language.Length != 2)
			{
				return null;
			}
			string baseUrl = $"{MallApiUrl}language={language}";
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			int batchArticleCount = 0;
			string batchUrl = baseUrl;
			foreach (string item in from mlfb in mlfbs
				where !string.IsNullOrEmpty(mlfb)
				select mlfb)
			{
				// Indexes restart at 0 in every batch, so each URL is a separate request.
				string articleParameter = $"&articleNumbers[{batchArticleCount}]={System.Net.WebUtility.UrlEncode(item)}";
				batchArticleCount++;
				// Batches are cut so each URL stays under 1100 characters. The article that does
				// not fit opens the next batch, and the finished URL is stored with batchArticleCount - 1, the
				// count before that article was added.
				if (batchUrl.Length + articleParameter.Length < MaxUrlLength)
				{
					batchUrl += articleParameter;
				}
				else
				{
					// For example, if the base is 80 characters and each parameter 30, parameters
					// 1 to 33 fit (80 + 33 × 30 = 1070). The 34th would reach 1100, which is not
					// below the limit, so the batch is stored with 34 − 1 = 33. Identical batch
					// URLs are stored once.
					if (!dictionary.ContainsKey(batchUrl))
					{
						dictionary.Add(batchUrl, batchArticleCount - 1);
					}
					batchArticleCount = 0;
					batchUrl = baseUrl;
					batchUrl += $"&articleNumbers[{batchArticleCount}]={System.Net.WebUtility.UrlEncode(item)}";
					batchArticleCount++;
				}
			}
			// The last, still open batch is added after the loop with its full count.
			if (!dictionary.ContainsKey(batchUrl))
			{
				dictionary.Add(batchUrl, batchArticleCount);
			}
			return dictionary;
		}

		/// <summary>
		/// CA01 mode takes the cart path from the startup data, which only the CA01 constructor
		/// sets. Every other mode uses MallExport.html in the application's base directory.
		/// </summary>
		public string GetCartFilePath()
		{
			if (_catalogMode == "CA01")
			{
				return _ca01Data.CartPath;
			}
			return AppDomain.CurrentDomain.BaseDirectory + "MallExport.html";
		}

		public string GetCatalogMode()
		{
			if (!string.IsNullOrEmpty(_catalogMode))
			{
				return _catalogMode.ToUpper();
			}
			return string.Empty;
		}

		/// <summary>
		/// A null mlfbs sequence is treated as empty. Every failure, including a null culture or
		/// missing content, is logged and gives null, so callers must check the result. The
		/// statistic records the distinct numbers joined with ';'.
		/// </summary>
		public Stream GetCaxContentStream(IEnumerable<string> mlfbs, CultureInfo culture)
		{
			List<string> list = mlfbs?.ToList() ?? new List<string>();
			try
			{
				if (culture == null)
				{
					throw new ArgumentNullException("culture");
				}
				string url = $"{CaxExportBaseUrl}&lang={culture.TwoLetterISOLanguageName}&showframe=0";
				Stream stream = CommercialHelper.GenerateCaxExportContent(list, url);
				if (stream == null)
				{
					throw new Exception("function 'CommercialHelper.GenerateCaxExportContent(mlfbs, url)' provide no CAx export content");
				}
				ServiceLocator.Current.GetInstance<IStatisticsService>().RecordAsync(StatisticsEventIds.CaxExport, new KeyValuePair<string, string>("Mlfbs", string.Join(";", list.Distinct())), culture.Name);
				return stream;
			}
			catch (Exception ex)
			{
				_logger.Error(ex, this);
				return null;
			}
		}

		public CommercialData GetCommercialData(IArticle article, object context = null)
		{
			if (article != null)
			{
				return GetCommercialData(article.Mlfb, context);
			}
			return null;
		}

		/// <summary>
		/// Lookup order: web API when logged in and not cached, then the cache, then the service
		/// client for members. A service exception drops the client, so later calls skip that path
		/// and IsConnected turns false unless cookies are set.
		/// </summary>
		public CommercialData GetCommercialData(string mlfb, object context = null)
		{
			if (_ssoCookies != null && !CommercialDataExistingsInCache(mlfb))
			{
				// The params array becomes { null, mlfb }. The null entry is filtered out when
				// URLs are built.
				CreateCommercialDataFromTokenSync(null, mlfb);
			}
			if (CommercialDataExistingsInCache(mlfb))
			{
				return GetCommercialDataFromCache(mlfb);
			}
			if (_service == null)
			{
				return null;
			}
			if (mlfb == null)
			{
				return null;
			}
			if (!IsMember())
			{
				return null;
			}
			try
			{
				CommercialDataType commercialData = _service.getCommercialData(mlfb);
				if (commercialData == null)
				{
					return null;
				}
				CommercialData newCommercialData = CreateCommercialData(commercialData);
				AddToCache(newCommercialData);
				return newCommercialData;
			}
			catch (Exception ex)
			{
				_logger?.Error(ex, this);
				_service = null;
				return null;
			}
		}

		/// <summary>
		/// The callback doubles as the user state. CancelAsync with it stops a pending call started
		/// with the same delegate, and OnCommercialDataCompleted casts the user state back to
		/// invoke it. Nothing is called back when no data can be obtained.
		/// </summary>
		public void GetCommercialDataAsync(string mlfb, Action<CommercialData> action)
		{
			if (_ssoCookies != null && !CommercialDataExistingsInCache(mlfb))
			{
				CreateCommercialDataFromTokenAsync(mlfb, action);
			}
			else
			{
				if (CommercialDataExistingsInCache(mlfb))
				{
					if (action == null)
					{
						return;
					}
					CommercialData commercialDataFromCache = GetCommercialDataFromCache(mlfb);
					if (commercialDataFromCache != null)
					{
						action(commercialDataFromCache);
					}
					return;
				}
				if (_service == null)
				{
					return;
				}
				if (mlfb == null)
				{
					return;
				}
				if (!IsMember())
				{
					return;
				}
				try
				{
					_service.CancelAsync(action);
					_service.getCommercialDataAsync(mlfb, action);
				}
				catch (Exception ex)
				{
					MallConnectionChanging?.Invoke();
					_logger?.Error(ex, this);
					_service = null;
					MallConnectionChanged?.Invoke();
				}
			}
		}

		private CommercialData GetCommercialDataFromCache(string mlfb)
		{
			if (!CommercialDataExistingsInCache(mlfb))
			{
				return null;
			}
			return (CommercialData)_cacheAppComponent.CommercialDataCache.GetKeyValue(mlfb);
		}

		/// <summary>
		/// Raises starting progress, then tries the web API, the full cache and the service list
		/// call in turn. A partly cached set without login falls through to the service, whose
		/// whole result is returned and cached.
		/// </summary>
		public IEnumerable<CommercialData> GetCommercialDatas(IEnumerable<string> mlfbs)
		{
			List<string> mlfbList = mlfbs.ToList();
			if (!mlfbList.Any())
			{
				return new List<CommercialData>();
			}
			RaiseProgessChanged(0, mlfbList.Count);
			if (_ssoCookies != null && !AllCommercialDatasExistInCache(mlfbList))
			{
				CreateCommercialDataFromTokenSync(mlfbList.ToArray());
			}
			if (AllCommercialDatasExistInCache(mlfbList))
			{
				return GetCommercialDatasFromCache(mlfbList);
			}
			if (_service == null)
			{
				return Enumerable.Empty<CommercialData>();
			}
			if (!IsMember())
			{
				return Enumerable.Empty<CommercialData>();
			}
			try
			{
				string[] mlfbArray = mlfbList.ToArray();
				CommercialDataType[] commercialDataList = _service.getCommercialDataList(mlfbArray);
				if (commercialDataList == null)
				{
					return Enumerable.Empty<CommercialData>();
				}
				List<CommercialData> list = new List<CommercialData>();
				foreach (CommercialData item in commercialDataList.Select(CreateCommercialData))
				{
					list.Add(item);
					AddToCache(item);
				}
				return list;
			}
			catch (Exception ex)
			{
				_logger?.Error(ex, this);
				_service = null;
				return Enumerable.Empty<CommercialData>();
			}
		}

		/// <summary>
		/// Numbers are read from the articles, and the results are matched back to them by
		/// PreCallBack before the callback runs.
		/// </summary>
		public void GetCommercialDatasAsync(IEnumerable<IArticle> articles, Action<IEnumerable<CommercialData>> callback, object context = null, CancellationToken? cancellationToken = null)
		{
			IList<IArticle> articleDatas = (articles as IList<IArticle>) ?? articles.ToList();
			GetCommercialDatasAsync(articleDatas.Select((IArticle mapping) => mapping.Mlfb), delegate(IEnumerable<CommercialData> datas)
			{
				PreCallBack(articleDatas, datas, callback);
			}, context, cancellationToken);
		}

		/// <summary>
		/// An empty list returns without calling back. Reaching the IsConnected check means no
		/// cookies are set, since both cookie cases returned earlier, so it only tests the probe
		/// result and whether the service client still exists.
		/// </summary>
		public void GetCommercialDatasAsync(IEnumerable<string> mlfbs, Action<IEnumerable<CommercialData>> callback, object context = null, CancellationToken? cancellationToken = null)
		{
			List<string> mlfbList = mlfbs.ToList();
			if (!mlfbList.Any())
			{
				return;
			}
			if (_ssoCookies != null && !AllCommercialDatasExistInCache(mlfbList))
			{
				CreateCommercialDatasFromTokenAsync(callback, mlfbList);
				return;
			}
			if (AllCommercialDatasExistInCache(mlfbList))
			{
				callback?.Invoke(GetCommercialDatasFromCache(mlfbList));
				return;
			}
			if (!IsConnected())
			{
				return;
			}
			try
			{
				_service.CancelAsync(callback);
				_service.getCommercialDataListAsync(mlfbList.ToArray(), callback);
			}
			catch (Exception ex)
			{
				_logger?.Error(ex, this);
				_service = null;
			}
		}

		/// <summary>
		/// Skips numbers that are not cached, so the result can be shorter than the input. It keeps
		/// input order and repeats duplicates.
		/// </summary>
		private IEnumerable<CommercialData> GetCommercialDatasFromCache(IEnumerable<string> mlfbs)
		{
			return (from mlfb in mlfbs
				where CommercialDataExistingsInCache(mlfb)
				select (CommercialData)_cacheAppComponent.CommercialDataCache.GetKeyValue(mlfb)).ToList();
		}

		/// <summary>
		/// Takes the currency of the entry under the last cache key, and only for members. With an
		/// empty or missing cache it returns null.
		/// </summary>
		public string GetCurrency()
		{
			if (!IsMember())
			{
				return null;
			}
			string lastKey = _cacheAppComponent?.CommercialDataCache?.CacheKeys.LastOrDefault();
			if (lastKey == null)
			{
				return null;
			}
			return (_cacheAppComponent.CommercialDataCache.GetKeyValue(lastKey) as CommercialData)?.Currency;
		}

		private string GetServiceCertificateSupportUrl(string mlfb, string language)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				_logger.Warning(new Exception("Mlfb is null or empty"), this);
				return null;
			}
			if (string.IsNullOrEmpty(language))
			{
				_logger.Warning(new Exception("Language is null or empty"), this);
				return null;
			}
			// Builds the certificate page address from the lower-cased language and the mlfb,
			// which is not URL-encoded.
			return "http://support.vendor.example/cs/WW/" + language.ToLower() + "/ps/" + mlfb + "/cert";
		}

		public string GetServiceSupportSearchUrl(string mlfb, string language)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				_logger.Warning(new Exception("Mlfb is null or empty"), this);
				return null;
			}
			if (string.IsNullOrEmpty(language))
			{
				_logger.Warning(new Exception("Language is null or empty"), this);
				return null;
			}
			return "https://support.vendor.example/cs/products?search=" + mlfb + "&o=DefaultRankingDesc&lc=" + language.ToLower() + "-WW";
		}

		/// <summary>
		/// Uses the language stored from the constructor or the last ConnectWithMall.
		/// </summary>
		public string GetServiceSupportSearchUrl(string mlfb)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				_logger.Warning(new Exception("Mlfb is null or empty"), this);
				return null;
			}
			if (!string.IsNullOrEmpty(_language))
			{
				return GetServiceSupportSearchUrl(mlfb, _language);
			}
			_logger.Warning(new Exception("Language is null or empty"), this);
			return null;
		}

		public string GetServiceSupportUrl(string mlfb, CultureInfo currentCulture)
		{
			return GetServiceSupportUrl(mlfb, currentCulture.TwoLetterISOLanguageName);
		}

		/// <summary>
		/// Unlike the search variant, a missing stored language gives null without a warning.
		/// </summary>
		public string GetServiceSupportUrl(string mlfb)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				_logger.Warning(new Exception("Mlfb is null or empty"), this);
				return null;
			}
			if (!string.IsNullOrEmpty(_language))
			{
				return GetServiceSupportUrl(mlfb, _language);
			}
			return null;
		}

		public string GetServiceSupportUrl(string mlfb, string language)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				_logger.Warning(new Exception("Mlfb is null or empty"), this);
				return null;
			}
			if (string.IsNullOrEmpty(language))
			{
				_logger.Warning(new Exception("Language is null or empty"), this);
				return null;
			}
			return "http://support.vendor.example/cs/WW/" + language.ToLower() + "/ps/" + mlfb;
		}

		/// <summary>
		/// Returns the same address as GetServiceSupportUrl for the culture's two-letter language.
		/// </summary>
		public string GetSupportUrl(string mlfb, CultureInfo currentCulture)
		{
			return GetServiceSupportUrl(mlfb, currentCulture.TwoLetterISOLanguageName);
		}

		/// <summary>
		/// Joins the application title and version with a slash and removes spaces, for example
		/// "Selection Tool" and "2.1" give "SelectionTool/2.1". It throws before LoadServices has
		/// run.
		/// </summary>
		public string GetUserAgent()
		{
			if (_appSettings == null)
			{
				throw new Exception("Could not connect with mall. internal field '_appSetting' is null");
			}
			return $"{_appSettings.ApplicationTitle}/{_appSettings.AppVersion}".Replace(" ", string.Empty);
		}

		/// <summary>
		/// Returns the stored user name only while IsConnected holds. Otherwise it returns an empty
		/// string.
		/// </summary>
		public string GetUsername()
		{
			if (!IsConnected())
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(_username))
			{
				return _username;
			}
			return string.Empty;
		}

		/// <summary>
		/// Accepts only completed, uncancelled, error-free results. For the two commercial data
		/// event types the Result must also be non-null. Any exception while checking is logged and
		/// counts as invalid.
		/// </summary>
		private bool HasValiedContent(AsyncCompletedEventArgs args)
		{
			try
			{
				if (args == null)
				{
					return false;
				}
				if (args.Error != null)
				{
					return false;
				}
				if (args.Cancelled)
				{
					return false;
				}
				if (args is getCommercialDataListCompletedEventArgs && ((getCommercialDataListCompletedEventArgs)args).Result == null)
				{
					return false;
				}
				if (args is getCommercialDataCompletedEventArgs && ((getCommercialDataCompletedEventArgs)args).Result == null)
				{
					return false;
				}
				return true;
			}
			catch (Exception innerException)
			{
				_logger?.Error(new Exception("event args has incorrect informations", innerException), this);
				return false;
			}
		}

		/// <summary>
		/// Compares in upper case, so "member" and "Member" both count.
		/// </summary>
		private static bool IsCatalogModeMember(string catalogMode)
		{
			if (string.IsNullOrEmpty(catalogMode))
			{
				return false;
			}
			if (catalogMode.ToUpper().Equals("MEMBER"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Login cookies alone make this true. Without them, both the constructor probe and the
		/// still existing service client are needed.
		/// </summary>
		public bool IsConnected()
		{
			if (_ssoCookies != null)
			{
				return true;
			}
			if (!_connected)
			{
				return false;
			}
			return _service != null;
		}

		public bool IsConnectionBroken()
		{
			return _isConnectionBroken;
		}

		public bool IsMember()
		{
			return _isMember;
		}

		/// <summary>
		/// Does nothing when there is no service client.
		/// </summary>
		public void KeepAlive()
		{
			_service?.keepAlive();
		}

		public void KeepAliveAsync()
		{
			_service?.keepAliveAsync();
		}

		/// <summary>
		/// Resolves shared services from the service locator. GetUserAgent, the cache helpers and
		/// CreateCommercialData all depend on the fields set here.
		/// </summary>
		private void LoadServices()
		{
			_cacheAppComponent = ServiceLocator.Current.GetInstance<ICacheAppComponent>();
			_appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
			_productService = ServiceLocator.Current.GetInstance<IProductService>();
			_logger = ServiceLocator.Current.GetInstance<ILogger>();
		}

		/// <summary>
		/// Attached only by the CA01 constructor, which is also the only place _terminationService
		/// is set.
		/// </summary>
		private void OnApplicationTermination()
		{
			_terminationObserver?.Terminate(true);
			_terminationService.Unsubscribe(_terminationObserver);
		}

		/// <summary>
		/// Caches the converted result, passes it to the callback stored as the user state, and
		/// reports 100 of 100. Invalid results are ignored silently.
		/// </summary>
		private void OnCommercialDataCompleted(object obj, getCommercialDataCompletedEventArgs eventArgs)
		{
			if (HasValiedContent(eventArgs))
			{
				CommercialDataType result = eventArgs.Result;
				CommercialData commercialData = CreateCommercialData(result);
				AddToCache(commercialData);
				(eventArgs.UserState as Action<CommercialData>)?.Invoke(commercialData);
				RaiseProgessChanged(100, 100);
			}
		}

		/// <summary>
		/// Null entries in the result are skipped. No progress is raised here, unlike the
		/// single-item handler.
		/// </summary>
		private void OnCommercialDataListCompleted(object sender, getCommercialDataListCompletedEventArgs eventArgs)
		{
			if (!HasValiedContent(eventArgs))
			{
				return;
			}
			CommercialDataType[] result = eventArgs.Result;
			List<CommercialData> list = new List<CommercialData>();
			foreach (CommercialData item in from dataType in result
				where dataType != null
				select CreateCommercialData(dataType))
			{
				list.Add(item);
				AddToCache(item);
			}
			(eventArgs.UserState as Action<IEnumerable<CommercialData>>)?.Invoke(list);
		}

		/// <summary>
		/// Invokes a callback only if the user state is an Action and the call finished without an
		/// error.
		/// </summary>
		private void OnKeepAliveCompleted(object sender, AsyncCompletedEventArgs eventArgs)
		{
			if (eventArgs != null && eventArgs.Error == null)
			{
				(eventArgs.UserState as Action)?.Invoke();
			}
		}

		/// <summary>
		/// Addresses starting with "http", https included, open unchanged. Anything else is treated
		/// as a relative path under a German or international base chosen by the culture's
		/// language.
		/// </summary>
		public void OpenAdditionalInfoUrl(string url, CultureInfo currentCulture)
		{
			if (string.IsNullOrEmpty(url))
			{
				throw new ArgumentNullException("url");
			}
			if (currentCulture == null)
			{
				throw new ArgumentNullException("currentCulture");
			}
			if (url.StartsWith("http"))
			{
				StartUrl(url);
				return;
			}
			url = ((currentCulture.TwoLetterISOLanguageName == "de") ? (SupportedCultures.SiemensDe + url) : (SupportedCultures.SiemensCom + url));
			StartUrl(url);
		}

		/// <summary>
		/// Throws for missing arguments, then opens the certificate page only when an address could
		/// be built.
		/// </summary>
		public void OpenCertificateSupportUrl(string mlfb, CultureInfo currentCulture)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				throw new ArgumentNullException("mlfb");
			}
			if (currentCulture == null)
			{
				throw new ArgumentNullException("currentCulture");
			}
			string serviceCertificateSupportUrl = GetServiceCertificateSupportUrl(mlfb, currentCulture.TwoLetterISOLanguageName);
			if (!string.IsNullOrEmpty(serviceCertificateSupportUrl))
			{
				StartUrl(serviceCertificateSupportUrl);
			}
		}

		public void OpenSupportSearchUrl(string mlfb, CultureInfo currentCulture)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				throw new ArgumentNullException("mlfb");
			}
			if (currentCulture == null)
			{
				throw new ArgumentNullException("currentCulture");
			}
			string serviceSupportSearchUrl = GetServiceSupportSearchUrl(mlfb, currentCulture.TwoLetterISOLanguageName);
			if (!string.IsNullOrEmpty(serviceSupportSearchUrl))
			{
				StartUrl(serviceSupportSearchUrl);
			}
		}

		public void OpenSupportUrl(string mlfb, CultureInfo currentCulture)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				throw new ArgumentNullException("mlfb");
			}
			if (currentCulture == null)
			{
				throw new ArgumentNullException("currentCulture");
			}
			string serviceSupportUrl = GetServiceSupportUrl(mlfb, currentCulture.TwoLetterISOLanguageName);
			if (!string.IsNullOrEmpty(serviceSupportUrl))
			{
				StartUrl(serviceSupportUrl);
			}
		}

		/// <summary>
		/// For each article it takes the first result with the same mlfb and clones it for that
		/// article. Articles with no result are dropped, and the output follows article order.
		/// </summary>
		private void PreCallBack(IEnumerable<IArticle> articles, IEnumerable<CommercialData> commercialDatas, Action<IEnumerable<CommercialData>> callback)
		{
			List<CommercialData> obj = (from a in articles.Select((IArticle article) => new
				{
					article = article,
					data = commercialDatas.FirstOrDefault((CommercialData item) => item.Mlfb == article.Mlfb)
				}).Where(a => a.data != null)
				select a.data.Clone(a.article)).ToList();
			callback?.Invoke(obj);
		}

		private void RaiseProgessChanged(int current, int total)
		{
			this.ProgessChanged?.Invoke(new CommercialChangedEventArgs(current, total));
		}

		/// <summary>
		/// Downloads one batch URL with the login cookies, deserializes the JSON into MallProducts
		/// and caches the products. An empty stream or a missing product list stores nothing.
		/// </summary>
		private void RequestData(string url)
		{
			WebResponse webResponse = null;
			Stream stream = null;
			try
			{
				HttpWebRequest httpWebRequest = DefineRequest(url, _ssoCookies);
				if (httpWebRequest == null)
				{
					return;
				}
				using (webResponse = httpWebRequest.GetResponse())
				{
					stream = webResponse.GetResponseStream();
					if (stream == null)
					{
						return;
					}
					string json;
					using (StreamReader streamReader = new StreamReader(stream))
					{
						json = streamReader.ReadToEnd();
					}
					MallProducts mallProducts = Deserialize<MallProducts>(json);
					if (mallProducts?.Products == null)
					{
						return;
					}
					WriteMallProductsToCache(mallProducts);
				}
			}
			catch (WebException ex)
			{
				// A timeout is only counted as a statistic and keeps the login. Any other failure
				// logs the URL and cookie count, then clears the login state between the two
				// connection events.
				if (ex.Status == WebExceptionStatus.Timeout)
				{
					ServiceLocator.Current.GetInstance<IStatisticsService>().RecordAsync(StatisticsEventIds.MallTimeOut);
					return;
				}
				MallConnectionChanging?.Invoke();
				Exception innerException = new Exception(ex.GetResponseMessage(), ex);
				Exception error = new Exception($"Could not request commercial data. (URL: {url} | COOKIES: {_ssoCookies.Count})\nLook at inner Exception.", innerException);
				_logger.Error(error, this);
				_ssoCookies = null;
				_isMember = false;
				_username = string.Empty;
				MallConnectionChanged?.Invoke();
			}
			catch (Exception ex)
			{
				MallConnectionChanging?.Invoke();
				Exception error = new Exception($"Could not request commercial data. (URL: {url} | COOKIES: {_ssoCookies.Count})\nLook at inner Exception.", ex);
				_logger.Error(error, this);
				_ssoCookies = null;
				_isMember = false;
				_username = string.Empty;
				MallConnectionChanged?.Invoke();
			}
			finally
			{
				if (webResponse != null)
				{
					webResponse.Close();
					webResponse.Dispose();
				}
				if (stream != null)
				{
					stream.Close();
					stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Prices cannot be set through this service; it always throws.
		/// </summary>
		public void SetCommercialData(string mlfb, double price)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Tries the system default handler first and falls back to iexplore.exe. The statistic is
		/// recorded only if one of the two starts succeeded.
		/// </summary>
		private void StartUrl(string url)
		{
			bool started = false;
			try
			{
				Process.Start(url);
				started = true;
			}
			catch (Exception innerException)
			{
				_logger.Warning(new Exception("Open URL in default browser failed. Look at inner exception", innerException), this);
			}
			if (!started)
			{
				try
				{
					Process.Start("iexplore.exe", url);
					started = true;
				}
				catch (Exception innerException)
				{
					_logger.Warning(new Exception("Open URL in iexplore.exe failed. Look at inner exception", innerException), this);
				}
			}
			if (started)
			{
				ServiceLocator.Current.GetInstance<IStatisticsService>().RecordAsync(StatisticsEventIds.OpenAddtionalUrl, new KeyValuePair<string, string>("Url", url));
			}
		}

		private void UpdateStatistics()
		{
			ServiceLocator.Current.GetInstance<IStatisticsService>().RecordOrderListExportAsync(StatisticsEventIds.OrderList);
		}

		/// <summary>
		/// Caches an entry for every returned product, including ones the mall reports as not
		/// found. Those are also collected and reported together in one statistic. A ProductFound
		/// value that does not parse as a boolean counts as found.
		/// </summary>
		private void WriteMallProductsToCache(MallProducts products)
		{
			List<string> list = new List<string>();
			foreach (MallProductData product in products.Products)
			{
				string mlfb = product.RequestedArticleNumber;
				if (bool.TryParse(product.ProductFound, out var result) && !result)
				{
					list.Add(mlfb);
				}
				// The price quantity comes from the product service for the requested number, as
				// it does for service results.
				int priceQuantity = OrderQuantityHelper.GetPriceQuantity(_productService, mlfb);
				CommercialData commercialdata = new CommercialData(mlfb, product.Currency, product.Description, product.Listprice, priceQuantity);
				AddToCache(commercialdata);
			}
			if (list.Any())
			{
				Dictionary<string, string> data = new Dictionary<string, string>
				{
					{
						"Mlfbs",
						string.Join(";", list)
					}
				};
				ServiceLocator.Current.GetInstance<IStatisticsService>().RecordAsync(StatisticsEventIds.NotSupportedByMall, data);
			}
		}
	}
}
