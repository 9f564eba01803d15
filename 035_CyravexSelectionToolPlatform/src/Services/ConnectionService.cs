/*
 * Builds web requests as promises holding an unstarted task, so nothing is sent until the promise
 * is run. Get data become an escaped query string and typed post data become JSON; every request
 * then goes through CreatePromise, which wraps Send in the task and gives the promise a handler
 * that logs failures with the url. Send takes user agent, cookies, proxy and body from the
 * settings and falls back to values from the commercial service, which is resolved lazily. Urls
 * are a root from WebConnectionConstants joined with an optional action.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Cyravex.Base.Settings;
using Cyravex.Base.Web;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Services.WebPromises;
using Cyravex.ServiceLocation;

#endregion

namespace Cyravex.SelectionTool.Platform.Services
{
    /// <summary>
    /// Web requests to the shop and the TST cloud of the configured environment. A request runs when
    /// its promise is run; failures the promise's handler leaves unhandled are logged. The
    /// connection state, the sign-in cookies and the user agent come from the commercial service.
    /// </summary>
    public class ConnectionService : IConnectionService
    {
        /// <summary>
        /// Send uses this for any body whose settings give no content type, including plain string
        /// posts from MakePost.
        /// </summary>
        private const string JsonContentType = "application/json; charset=utf-8";

        private readonly ILogger _logger;
        /// <summary>
        /// Not readonly because the CommercialService property assigns it on first use.
        /// </summary>
        private ICommercialService _commercialService;

        public ConnectionService(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Resolved on first use, so the commercial service is created with its start arguments
        /// before.
        /// </summary>
        private ICommercialService CommercialService => _commercialService ?? (_commercialService = ServiceLocator.Current.GetInstance<ICommercialService>());

        /// <summary>
        /// Handlers are passed straight to the commercial service's event and never stored here, so
        /// the first add or remove already resolves that service.
        /// </summary>
        public event Action ConnectionChanged
        {
            add { CommercialService.MallConnectionChanged += value; }
            remove { CommercialService.MallConnectionChanged -= value; }
        }

        public event Action ConnectionChanging
        {
            add { CommercialService.MallConnectionChanging += value; }
            remove { CommercialService.MallConnectionChanging -= value; }
        }

        public bool CheckInternetConnection()
        {
            return CommercialService.CheckInternetConnection();
        }

        /// <summary>
        /// Adds the sign-in cookies the commercial service holds for the shop.
        /// </summary>
        public void FillCookiesContainer(CookieContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            var commercialCookies = CommercialService.CommercialCookies;
            if (commercialCookies == null)
            {
                return;
            }
            // Only cookies matching the root url resolved with the preference flag set are copied;
            // cookies the commercial container holds for other hosts are left out.
            container.Add(commercialCookies.GetCookies(new Uri(GetRootUrlPath(preferSiemensEnvironment: true))));
        }

        /// <summary>
        /// A new container on every call, so cookies set by one response are not carried into later
        /// requests that rely on this fallback.
        /// </summary>
        public CookieContainer GetCookieContainer()
        {
            var container = new CookieContainer();
            FillCookiesContainer(container);
            return container;
        }

        public WebConstants.Environments GetEnvironment()
        {
            return WebConnectionConstants.GetEnvironment();
        }

        public string GetRootUrlPath(string apiAction = null, bool preferSiemensEnvironment = false)
        {
            return AppendAction(WebConnectionConstants.GetRootUrlPath(preferSiemensEnvironment), apiAction);
        }

        public string GetTstCloudUrl(string apiAction = null)
        {
            return AppendAction(WebConnectionConstants.GetTstCloudRootUrlPath(), apiAction);
        }

        public string GetUserAgent()
        {
            return CommercialService.GetUserAgent();
        }

        public bool IsIntranet()
        {
            return CommercialService.IsSiemensIntranet;
        }

        /// <summary>
        /// Uses the root url built with the preference flag off, so the answer follows the
        /// configured environment, not the preferred one.
        /// </summary>
        public bool IsSiemensEnvironment()
        {
            return WebConnectionConstants.IsSiemensEnvironment(GetRootUrlPath());
        }

        /// <summary>
        /// The data are appended to the url as an encoded query.
        /// </summary>
        public IWebPromise MakeGet(string url, IDictionary<string, string> datas = null, WebRequestSettings settings = null)
        {
            if (datas != null && datas.Any())
            {
                var query = string.Join("&", datas.Select(data => Uri.EscapeDataString(data.Key) + "=" + Uri.EscapeDataString(data.Value ?? string.Empty)));
                url += (url.Contains("?") ? "&" : "?") + query;
            }
            return CreatePromise(url, WebRequestMethods.Http.Get, null, settings);
        }

        /// <summary>
        /// Without data an empty body is sent.
        /// </summary>
        public IWebPromise MakePost(string url, string datas = null, WebRequestSettings settings = null)
        {
            // Passing an empty string rather than null matters: Send writes a body and sets
            // content type and length only for a non-null body, so a post without data carries a
            // content length of zero.
            return CreatePromise(url, WebRequestMethods.Http.Post, datas ?? string.Empty, settings);
        }

        /// <summary>
        /// The data are sent as JSON, written the way the promise reads answers.
        /// </summary>
        public IWebPromise MakePost<TData>(string url, TData data, WebRequestSettings settings = null)
        {
            // Dictionaries are written as plain JSON objects, not key/value lists, and dates use
            // the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss without a zone.
            var serializer = new DataContractJsonSerializer(typeof(TData), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true, DateTimeFormat = new System.Runtime.Serialization.DateTimeFormat("s") });
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, data);
                // The serializer writes UTF-8, so decoding the bytes as UTF-8 yields the JSON
                // text, which Send encodes again.
                return MakePost(url, Encoding.UTF8.GetString(stream.ToArray()), settings);
            }
        }

        /// <summary>
        /// Only certificates without policy errors are accepted.
        /// </summary>
        public bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            return sslpolicyerrors == SslPolicyErrors.None;
        }

        private static string AppendAction(string rootUrl, string apiAction)
        {
            return string.IsNullOrEmpty(apiAction) ? rootUrl : $"{rootUrl.TrimEnd('/')}/{apiAction.TrimStart('/')}";
        }

        private IWebPromise CreatePromise(string url, string method, string body, WebRequestSettings settings)
        {
            if (string.IsNullOrEmpty(url))
            {
                // Thrown at the call, before any task exists, so it never reaches the promise's
                // failure handler.
                throw new ArgumentNullException(nameof(url));
            }

            var requestSettings = settings ?? new WebRequestSettings();
            // The task is not started here: the promise starts it when it is run.
            var responseTask = new Task<HttpWebResponse>(() => Send(url, method, body, requestSettings));
            // The failure is wrapped so the log names the url and keeps the original exception as
            // inner exception.
            return new WebPromise(responseTask, exception => _logger.Error(new Exception($"Request to '{url}' failed. Look at inner exception.", exception), this));
        }

        private HttpWebResponse Send(string url, string method, string body, WebRequestSettings settings)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            // A method in the settings overrides the caller's verb, while the body is still
            // written whenever one was given.
            request.Method = settings.Method ?? method;
            // These fallbacks run when the task runs, so the user agent and sign-in cookies are
            // those current at send time, not at promise creation.
            request.UserAgent = settings.UserAgent ?? GetUserAgent();
            request.CookieContainer = settings.CookieContainer ?? GetCookieContainer();
            if (settings.Accept != null)
            {
                request.Accept = settings.Accept;
            }
            if (settings.Timeout.HasValue)
            {
                // HttpWebRequest reads this value as milliseconds.
                request.Timeout = settings.Timeout.Value;
            }
            if (settings.Proxy != null)
            {
                request.Proxy = settings.Proxy;
            }
            else
            {
                // The system proxy with the credentials of the logged-on user.
                request.Proxy = WebRequest.DefaultWebProxy;
                if (request.Proxy != null)
                {
                    // DefaultWebProxy is process-wide, so these credentials also apply to other
                    // requests that use it.
                    request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
            }

            if (body != null)
            {
                var content = Encoding.UTF8.GetBytes(body);
                request.ContentType = settings.ContentType ?? JsonContentType;
                // Counts encoded bytes, not characters: "é" is one character but two bytes. It
                // must be set before GetRequestStream is called.
                request.ContentLength = content.Length;
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(content, 0, content.Length);
                }
            }

            // GetResponse throws a WebException for error status codes, so those responses reach
            // the promise as failures instead of being returned.
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
