/*
 * Collects usage events in memory and posts them to a cloud statistics endpoint as JSON, in
 * batches of at least twenty or all at once when the session ends. Public Record calls build a
 * tracking object with the current culture and connection state and push it onto a shared
 * concurrent stack; the private RecordAsync decides when to flush. Before a batch is sent, a
 * one-time environment description is posted whenever the server session is considered lost, which
 * is also the starting state. Failed batches go back onto the stack for the next flush, and
 * application termination triggers a synchronous final flush with a session-finish event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Cyravex.Base.Exceptions;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Web;
using Cyravex.Business;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.ServiceLocation;
using Cyravex.TstCloud.Business.Web.Models;
using Cyravex.TstCloud.Business.Web.Models.Statistics;
using Cyravex.Windows.ApplicationTermination;
using static Cyravex.Windows.Threading.AsynchronousPublisher;

namespace Cyravex.SelectionTool.Platform.Siemens.Statistics
{
    /// <summary>
    /// Implementation of statistic service. Sends data to the cloud statistics service.
    /// </summary>
    public class StatisticsService : IStatisticsService, IDisposable
    {
        private const string Tst = "TST";
        private readonly WebBrowserEnvironment _appEnvironment;
        private readonly IAppSettings _appSettings;
        private readonly IApplicationTerminationObserver _appTerminationObserver;
        private readonly ICommercialService _commercialService;
        private readonly IConnectionService _connectionService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly DateTime _serviceRecordingStart;
        private readonly Stopwatch _serviceStopWatch;
        /// <summary>
        /// Pending events shared by all callers and by background sends; a stack, so a popped batch
        /// holds the newest event first.
        /// </summary>
        private readonly ConcurrentStack<WebTrackingObject> _trackingEvents = new ConcurrentStack<WebTrackingObject>();
        /// <summary>
        /// Starts true so the first flush posts the environment description before any tracking
        /// batch; it is set back to true whenever a send fails or the server reports a lost
        /// session.
        /// </summary>
        private bool _sessionLost = true;
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// Number of queued events that triggers a normal background flush.
        /// </summary>
        private const int MaxStatisticBulkSize = 20;

        /// <summary>
        /// Initializes a new instance of the statistic service.
        /// </summary>
        /// <param name="commercialService">Service for commercial tasks.</param>
        /// <param name="connectionService">Simple access to the internet.</param>
        /// <param name="appSettings">Settings of the selection tool.</param>
        /// <param name="appTerminationService">Information about the termination of the selection tool.</param>
        /// <param name="logger">Available application logging implementation.</param>
        public StatisticsService(ILocaleAppComponent localeAppComponent,
            ICommercialService commercialService, IConnectionService connectionService, IAppSettings appSettings,
            IApplicationTerminationService appTerminationService, ILogger logger, ISolutionGraph solutionGraph)
        {
            _localeAppComponent = localeAppComponent;
            _commercialService = commercialService;
            _connectionService = connectionService;
            _appSettings = appSettings;
            _logger = logger;
            _solutionGraph = solutionGraph;
            _appTerminationObserver = appTerminationService.CreateObserver();
            _appTerminationObserver.PublisherNotification += OnApplicationTermination;
            // The observer is subscribed synchronously, so OnApplicationTermination and its final
            // blocking send complete within the termination notification.
            appTerminationService.Subscribe(_appTerminationObserver, 99, CallMode.Synchronous);
            _serviceStopWatch = new Stopwatch();
            _serviceStopWatch.Start();
            _serviceRecordingStart = DateTime.UtcNow;
            // Must run after the stopwatch and start time are set, because the environment's
            // SessionStart is read from DateTimeNow.
            _appEnvironment = DefineAppEnvironment();
        }

        /// <summary>
        /// Derives the time from the UTC start plus monotonic elapsed time, so later system clock
        /// changes have no effect; for example a start at 10:00:00 UTC with 90 s elapsed gives
        /// 10:01:30.
        /// </summary>
        internal DateTime DateTimeNow => _serviceRecordingStart + _serviceStopWatch.Elapsed;

        private static bool IsDebugModus => false;

        /// <summary>
        /// Returns true for the five export event ids and throws a StatisticsException wrapping an
        /// ArgumentOutOfRangeException for every other id.
        /// </summary>
        private bool AllowOrderListExport(StatisticsEventIds eventId)
        {
            switch (eventId)
            {
                case StatisticsEventIds.LogicalMLFBExportNoPrice:
                case StatisticsEventIds.PhysicalMLFBExportNoPrice:
                case StatisticsEventIds.LogicalMLFBExportWithPrice:
                case StatisticsEventIds.PhysicalMLFBExportHardwareFirmware:
                case StatisticsEventIds.DeviceExport:
                    return true;
                default:
                    throw new StatisticsException($"the given value of parameter '{nameof(eventId)}' is not allwoed. Look att inner exception",
                        new ArgumentOutOfRangeException(nameof(eventId), eventId, null));
            }
        }

        /// <summary>
        /// Converts the value to a json string.
        /// </summary>
        /// <param name="source">Object that should be serialized.</param>
        /// <returns>A json string.</returns>
        private string ConvertToJson(object source)
        {
            // A null source is rejected before serialization; serializer failures are logged and
            // rethrown to the caller.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                return js.Serialize(source);
            }
            catch (Exception)
            {
                _logger.Error(new StatisticsException("Json string could not be generat. Look at inner exception."), this);
                throw;
            }
        }

        private WebBrowserEnvironment DefineAppEnvironment()
        {
            // Builds the edition tag by appending suffixes, so with catalog mode CA01 and no
            // actual edition the result is "TST_CA01", and with neither it stays "TST".
            string edition = Tst;
            if (_commercialService.GetCatalogMode() == "CA01")
            {
                edition += "_CA01";
            }
            if (!string.IsNullOrEmpty(_appSettings.ActualEdition))
            {
                edition += $"_{_appSettings.ActualEdition}";
            }
            return new WebBrowserEnvironment
            {
                SessionStart = DateTimeNow,
                BrowserLanguage = CultureInfo.CurrentCulture.Name,
                Edition = edition,
                OperatingSystem = Environment.OSVersion.ToString(),
                ScreenSize = $"{SystemParameters.PrimaryScreenWidth}*{SystemParameters.PrimaryScreenHeight}",
                SiemensIntranet = _connectionService.IsIntranet(),
                UserAgent = _connectionService.GetUserAgent(),
                Version = _appSettings.AppVersion
            };
        }

        /// <summary>
        /// T only chooses the endpoint; the payload is passed separately as object, and any type
        /// other than the two handled ones throws.
        /// </summary>
        private string DefineUrl<T>() where T : class
        {
            string url;
            if (typeof(T) == typeof(WebBrowserEnvironment))
            {
                url = _connectionService.GetTstCloudUrl("Api/Admin/Statistics/StartStatistics");
            }
            else if (typeof(T) == typeof(WebTrackingObject))
            {
                url = _connectionService.GetTstCloudUrl("Api/Admin/Statistics/SetTrackingDatas");
            }
            else
            {
                throw new StatisticsException("Unknown type of statistic element");
            }
            return url;
        }

        /// <summary>
        /// Sends the 'session end' event.
        /// </summary>
        public void Dispose()
        {
            // Sends the session-finish event with sendImmediately set, which posts it together
            // with every queued event synchronously, without the internet check or the batch-size
            // threshold.
            WebTrackingObject sessionEnd = new WebTrackingObject
            {
                EventId = StatisticsEventIds.SessionFinish,
                Language = _localeAppComponent.CurrentCulture.Name,
                LoggedIn = _commercialService.IsConnected(),
                Parameters = null,
                RecordingTime = DateTimeNow
            };
            RecordAsync(sessionEnd, true);
        }

        private void OnApplicationTermination()
        {
            Dispose();
            // Called after Dispose has returned, so the final send has already finished when the
            // observer reports termination.
            _appTerminationObserver.Terminate(true);
        }

        /// <summary>
        /// Records a statistic event.
        /// </summary>
        /// <param name="eventId">The statistic event.</param>
        /// <param name="parameters">Additional parameters.</param>
        public void Record(StatisticsEventIds eventId, Dictionary<string, string> parameters = null, string language = null,
            bool? loggedIn = null)
        {
            // Only eventId and parameters are passed on; the language and loggedIn arguments of
            // this overload are not forwarded.
            RecordAsync(eventId, parameters);
        }

        public void Record(StatisticsEventIds eventId, KeyValuePair<string, string> parameters, string language = null, bool? loggedIn = null)
        {
            RecordAsync(eventId, parameters);
        }

        public void RecordAsync(StatisticsEventIds eventId, Dictionary<string, string> parameters = null, string language = null,
           bool? loggedIn = null)
        {
            // A supplied language is only logged with the current stack trace and then ignored;
            // the event still uses the locale component's culture.
            if(!string.IsNullOrEmpty(language))
            {
                _logger.Warning($"This implementation does not allow to set the language. The exception is the plant configuration, limits, nets. Call-Stack: {Environment.StackTrace}", this);
            }

            // Unlike language, a supplied login status is rejected with an exception, because the
            // value is always taken from the commercial service.
            if(loggedIn != null)
            {
                throw new ArgumentException("This implementation does not allow to set the login status.",nameof(loggedIn));
            }

            WebTrackingObject trackingObject = new WebTrackingObject
            {
                EventId = eventId,
                Language = _localeAppComponent.CurrentCulture.Name,
                LoggedIn = _commercialService.IsConnected(),
                Parameters = parameters,                
                RecordingTime = DateTimeNow
            };
            RecordAsync(trackingObject);
        }
        private async void RecordAsync(WebTrackingObject trackingObject, bool sendImmediately = false)
        {
            // IsDebugModus is fixed at false, so execution always continues past this check.
            if (IsDebugModus) return;

            _trackingEvents.Push(trackingObject);
            int collectedTrackings = _trackingEvents.Count;
            // The event stays queued until the count reaches twenty; for example the nineteenth
            // pushed event returns here, while the twentieth proceeds to flush.
            if (collectedTrackings < MaxStatisticBulkSize && !sendImmediately) return;
            // Without a connection the events remain on the stack and are retried by a later call
            // that reaches the threshold again.
            if (!sendImmediately && !_commercialService.CheckInternetConnection()) return;

            if (_sessionLost)
            {
                // Posts the environment description first; its result is later replaced by the
                // outcome of the tracking batch send.
                _sessionLost = !SendStatistics<WebBrowserEnvironment>(_appEnvironment);
            }

            WebTrackingObject[] trackingObjects = new WebTrackingObject[collectedTrackings];
            // Other callers may have popped events since the count was read, so fewer than
            // collectedTrackings may be returned and only the filled part of the array is sent.
            int triesCount = _trackingEvents.TryPopRange(trackingObjects, 0, collectedTrackings);
            if (triesCount == 0) return;
            WebTrackingObject[] toBeSend = trackingObjects.Take(triesCount).ToArray();

            if (sendImmediately)
            {
                // The immediate path blocks the calling thread, which keeps the final send inside
                // the termination callback; the normal path runs the blocking send on a
                // thread-pool task.
                _sessionLost = !SendStatistics<WebTrackingObject>(toBeSend);
            }
            else
            {
                _sessionLost = !await SendStatisticsAsync<WebTrackingObject>(toBeSend);
            }
        }

        public void RecordAsync(StatisticsEventIds eventId, KeyValuePair<string, string> parameters, 
            string language = null, bool? loggedIn = null)
        {
            // An empty key is treated like a null key and raises ArgumentNullException with the
            // parameter name "Key".
            if (string.IsNullOrEmpty(parameters.Key))
            {
                throw new ArgumentNullException(nameof(parameters.Key));
            }
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                {parameters.Key, parameters.Value}
            };
            RecordAsync(eventId, param);
        }

        public void RecordOrderListExportAsync(StatisticsEventIds eventId, string language = null, bool? loggedIn = null)
        {
            if (!AllowOrderListExport(eventId))
            {
                return;
            }

            // Reads every order item of the solution graph through the service locator and keeps
            // only articles with a positive export quantity.
            var items = ServiceLocator.Current.GetInstance<IOrderItemsService>().GetAllOrderItems(_solutionGraph, null).ToList();
            var exportDevices = items.Where(item => null != item.Device)
                .Select(item => new { ArticleNumber = item.ArticleMlfb, item.ExportQuantity, item.Device })
                .Where(item => item.ExportQuantity > 0)
                .GroupBy(item => item.Device);
            // Records one event per device, mapping each article number to its export quantity
            // plus a DeviceTypeId entry; Dictionary.Add throws if an article number repeats within
            // a group or equals "DeviceTypeId".
            foreach (var deviceOrders in exportDevices)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                deviceOrders.ForEach(article => param.Add(article.ArticleNumber, article.ExportQuantity.ToString()));
                param.Add("DeviceTypeId", deviceOrders.Key.DeviceTypeId);
                RecordAsync(eventId, param);
            }
            // Container items are handled the same way, storing the container type under the same
            // DeviceTypeId key; an item with both a device and a container is recorded in both
            // loops.
            var exportContainers = items.Where(item => null != item.ArticleContainer)
                .Select(item => new { ArticleNumber = item.ArticleMlfb, item.ExportQuantity, item.ArticleContainer })
                .Where(item => item.ExportQuantity > 0)
                .GroupBy(item => item.ArticleContainer);
            foreach (var containerOrders in exportContainers)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                containerOrders.ForEach(article => param.Add(article.ArticleNumber, article.ExportQuantity.ToString()));
                param.Add("DeviceTypeId", containerOrders.Key.ContainerType);
                RecordAsync(eventId, param);
            }
        }

        private bool SendStatistics<T>(object statisticValue) where T : class
        {
            if (IsDebugModus)
            {
                return true;
            }
            bool requestSucces = false;
            string url = DefineUrl<T>();
            string statisticJson = ConvertToJson(statisticValue);
            // The post is run and waited on synchronously, so requestSucces is read only after the
            // callbacks have finished.
            _connectionService.MakePost(url, statisticJson).Then<WebResponseBase<object>>((response, result) =>
            {
                // A status other than OK raises a StatisticsException inside the callback, leaving
                // requestSucces false.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new StatisticsException($"server send unkown status code '{response.StatusCode} - {response.StatusDescription}'");
                }
                // An OK reply that flags a lost session also counts as failure, so the next flush
                // resends the environment.
                if (!result.SessionLost)
                {
                    requestSucces = true;
                }
            }).Catch(exc =>
            {
                if (exc is WebException webEx)
                {
                    StatisticsException exception;
                    // When the server returned an HTTP response, its message is added as an extra
                    // inner exception so the logged error carries the server text.
                    if (webEx.Response is HttpWebResponse)
                    {
                        exception = new StatisticsException("Sending statistical data has caused an error. Look at inner exception.", new Exception(WebExceptionExtensions.GetResponseMessage(webEx), exc));
                    }
                    else
                    {
                        exception = new StatisticsException("Sending statistical data has caused an error. Look at inner exception.", exc);
                    }
                    _logger.Error(exception, this);
                }
                else
                {
                    _logger.Error(new StatisticsException("Sending statistical data has caused an error. Look at inner exception.", exc), this);
                }
                return true;
            }).RunAsync().Wait();
            if (requestSucces)
            {
                return true;
            }
            // Only tracking batches are requeued for the next flush; a failed environment post is
            // not stored, because _sessionLost already causes it to be sent again.
            if (statisticValue is WebTrackingObject[] trackingBatch)
            {
                _trackingEvents.PushRange(trackingBatch);
            }
            return false;
        }

        private async Task<bool> SendStatisticsAsync<T>(object statisticValue) where T : class
        {
            if (statisticValue == null) throw new ArgumentNullException(nameof(statisticValue));
            // Moves the blocking SendStatistics call onto a thread-pool thread so the awaiting
            // caller is not blocked.
            return await Task.Run(() => SendStatistics<T>(statisticValue));
        }
    }
}
