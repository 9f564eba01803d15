/*
 * Wraps the cloud server's external project API in blocking HTTP calls for listing, opening,
 * saving, deleting, locking and sharing projects, and reacts to push notifications about project
 * release. Every request is built by DefineRequest, which attaches the login cookies from
 * GetCookieContainer, and DefinePostDatas writes a JSON or raw stream body where one is needed.
 * Most public calls do nothing and return an empty or negative value while the commercial service
 * has no cookies, and they map server status codes onto ServerFile.Status. Login changes drive the
 * session lifecycle: OnMallConnectionChanging closes the old session, then OnMallConnectionChanged
 * initializes the cloud connection and reruns InitSignalR. InitSignalR registers at the hub and
 * subscribes to pushes, which lead to modal popups on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows;
using System.Xml.Serialization;
using Cyravex.Base.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Base.ValueObjects;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.SelectionTool.Platform.CloudNotification;
using Cyravex.SelectionTool.Platform.CloudNotification.Models;
using Cyravex.SelectionTool.Platform.CloudNotification.ViewModels;
using Cyravex.SelectionTool.Platform.CloudNotification.Views;
using Cyravex.ServiceLocation;
using static Cyravex.TstCloud.Business.Web.Models.Enums;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Platform.Siemens.ServerProjects
{
    /// <summary>
    /// Implements IServerFileService against the cloud project endpoints, and also handles project
    /// release pushes that arrive through the cloud notification service.
    /// </summary>
    public class ServerTiaFileService : IServerFileService
    {
        /// <summary>
        /// Number of tries InitSignalR makes to get a connection id. With the 1000 ms delay between
        /// tries, it waits about 9 seconds at most, since there is no delay after the last try.
        /// </summary>
        private const int MaxStartSignalrCounter = 10;
        private const int StartSignalrRetryDelay = 1000;
        /// <summary>
        /// The trailing backslash makes the folder built by GetTiaTemporaryRootPath end in a
        /// separator. The prefix check in ShowProjectHasBeenReleasedPopup relies on this.
        /// </summary>
        private const string CloudTempFolder = "TiaSelectionProjects\\";

        /// <summary>
        /// Built once per process from the configured root URL. All endpoint URLs below, and the
        /// cookie domain used by GetCookieContainer, are derived from it.
        /// </summary>
        private static readonly string RootPath = string.Concat(WebConnectionConstants.GetTstCloudRootUrlPath(), "/");
        private static readonly string ApiBaseRoot = string.Format("{0}Api/ExternalProjects/", RootPath);
        private static readonly string CloseSession = string.Format("{0}CloseSession", ApiBaseRoot);
        private static readonly string CloseSolutionUrl = string.Format("{0}CloseSolution", ApiBaseRoot);
        private static readonly string DeleteUrl = string.Format("{0}DeleteProject", ApiBaseRoot);
        private static readonly string GetFilesUrl = string.Format("{0}GetProjects", ApiBaseRoot);
        private static readonly string LockUrl = string.Format("{0}LockProjects", ApiBaseRoot);
        private static readonly string OpenUrl = string.Format("{0}OpenProject", ApiBaseRoot);
        private static readonly string SaveUrl = string.Format("{0}SaveProject", ApiBaseRoot);
        private static readonly string UnlockUrl = string.Format("{0}UnlockProjects", ApiBaseRoot);
        private static readonly string SharingActivateUrl = string.Format("{0}SharingActivate", ApiBaseRoot);
        private static readonly string SharingGetExistingInformationUrl = string.Format("{0}SharingGetExistingInformation", ApiBaseRoot);
        private static readonly string SharingDeactivateUrl = string.Format("{0}SharingDeactivate", ApiBaseRoot);
        private static readonly string SharingModifyUrl = string.Format("{0}SharingModify", ApiBaseRoot);
        private static readonly string SharingApplyAndReceiveUrl = string.Format("{0}SharingApplyAndReceive", ApiBaseRoot);

        /// <summary>
        /// The hub registration and locking user endpoints are outside the ExternalProjects route,
        /// so they are built from RootPath directly.
        /// </summary>
        private static readonly string SignalRRegistUri = RootPath + "Api/SignalR/RegistAtSignalRHub";
        private static readonly string SignalRFindUserUri = RootPath + "Api/SignalR/GetLockingUserInfo";
        private static readonly string InitCloudConnectionUrl = string.Format("{0}Api/ExternalProjects/InitCloudConnection", RootPath);

        /// <summary>
        /// Timeouts in milliseconds: 20 s for ordinary calls and 5 min for calls that move project
        /// content (Open, Save, SharingApplyAndReceive). DefineRequest rejects any value under 500.
        /// </summary>
        private const int StandardTimeout = 20000;
        private const int UploadTimeout = 300000;
        /// <summary>
        /// Upload limit in megabytes, compared in Save against the content length multiplied by
        /// ConversionFactor.
        /// </summary>
        private const double MaxFileSize = 20;
        private const double ConversionFactor = 0.00000095367431640625; // 1/(1024*1024), umrechnung von byte in mb

        private readonly ICommercialService _commercialService;
        private readonly IPopupService _popupService;
        private readonly ILogger _logger;
        private readonly IStatisticsService _statisticsService;
        private readonly ICloudNotificationService _cloudNotificationService;

        /// <summary>
        /// Cookie container used only outside the main environment, where the SSOCRED cookie is
        /// made from the user name. OnMallConnectionChanging resets it to null so it is rebuilt for
        /// the next user.
        /// </summary>
        private CookieContainer _debugCookies;

        /// <summary>
        /// Picks the Accept header in DefineRequest. Calls that download project content ask for
        /// XML, and the rest ask for JSON.
        /// </summary>
        private enum ServerResultTypes
        {
            Json,
            Xml
        }

        /// <summary>
        /// Hooks both login events before anything else, then starts SignalR setup at once in case
        /// a login already exists.
        /// </summary>
        public ServerTiaFileService(ICommercialService commercialService, ILogger logger, IStatisticsService statisticsService)
        {
            _commercialService = commercialService;
            _commercialService.MallConnectionChanging += OnMallConnectionChanging;
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;
            // The notification and popup services come from the service locator, not from
            // constructor parameters.
            _cloudNotificationService = _cloudNotificationService ?? ServiceLocator.Current.GetInstance<ICloudNotificationService>();
            _popupService = ServiceLocator.Current.GetInstance<IPopupService>();
            _logger = logger;
            _statisticsService = statisticsService;
            // Returns at once when there are no cookies yet. OnMallConnectionChanged runs it again
            // after a login.
            InitSignalR();
        }

        /// <summary>
        /// Needs both a notification service and cookies. The hub registration in
        /// SignalRRegistAtHub is an authenticated request.
        /// </summary>
        private void InitSignalR()
        {
            if (_cloudNotificationService == null || _commercialService.CommercialCookies == null)
            {
                return;
            }
            // This runs off the calling thread because GetConnectionId is polled up to
            // MaxStartSignalrCounter (10) times, StartSignalrRetryDelay (1 s) apart. If no id
            // turns up after that, the service never registers at the hub and never subscribes.
            Task.Run(() =>
            {
                string candidate;
                int counter = 0;
                do
                {
                    candidate = _cloudNotificationService.GetConnectionId();
                    counter++;
                    // Waits only while the id is still empty and tries remain, so a successful or
                    // final try leaves the loop without a delay.
                    if (string.IsNullOrEmpty(candidate) && counter < MaxStartSignalrCounter)
                    {
                        Task.Delay(StartSignalrRetryDelay).Wait();
                    }
                } while (string.IsNullOrEmpty(candidate) && counter < MaxStartSignalrCounter);

                // After all tries are used up without an id, the method gives up quietly and
                // nothing is logged.
                if (string.IsNullOrEmpty(candidate))
                {
                    return;
                }
                SignalRRegistAtHub(candidate);
                // Registration at the hub comes before the subscription, so the server already
                // knows this connection when pushes start arriving. InitSignalR also runs after
                // every login, so the earlier subscription is dropped first and each push is shown once.
                _cloudNotificationService.Unsubscribe<CloudProjectPush>(OnNotifyAction);
                _cloudNotificationService.Subscribe<CloudProjectPush>(OnNotifyAction);
            });
        }

        /// <summary>
        /// Callback for CloudProjectPush messages. It ignores null pushes and hands the rest to the
        /// UI dispatcher.
        /// </summary>
        private void OnNotifyAction(CloudProjectPush push)
        {
            if (push == null)
            {
                return;
            }
            // Invoke is synchronous, so the notification thread stays blocked until the modal
            // popup has been closed and its follow-up work is done.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowNotification(push);
            });
        }

        /// <summary>
        /// Two action types lead to the release request popup and two lead to the released popup.
        /// Any other action type is ignored.
        /// </summary>
        private void ShowNotification(CloudProjectPush push)
        {
            // Both ShowNotification and SignalRGetLockingUser use CloudProjectActionType, but only
            // the four values listed here lead to a popup.
            switch (push.ActionType)
            {
                case CloudProjectActionType.RequestToRelease:
                case CloudProjectActionType.RequestProjectToRelease:
                    ShowRequestToReleasePopup(push);
                    break;
                case CloudProjectActionType.ReleasingWasSuccessful:
                case CloudProjectActionType.ReleaseProject:
                    ShowProjectHasBeenReleasedPopup(push);
                    break;
            }
        }

        /// <summary>
        /// Returns the user's temp folder plus CloudTempFolder and creates it when missing, so
        /// callers can write into it straight away.
        /// </summary>
        private static string GetTiaTemporaryRootPath()
        {
            // Path.Combine keeps the trailing separator of CloudTempFolder, so the result ends
            // with a backslash.
            var path = Path.Combine(Path.GetTempPath(), CloudTempFolder);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Runs when another user reports that the project was released. If the user confirms, the
        /// project is downloaded into the temp folder and opened locally.
        /// </summary>
        private void ShowProjectHasBeenReleasedPopup(CloudProjectPush push)
        {
            // A cancel or any close state other than Ok ends the flow without contacting the
            // server.
            var viewModel = new ProjectRequestReleaseViewModel(push);
            var result = _popupService.ShowModal<ProjectRequestReleasePopup>(viewModel);
            if (result.ResultState != PopupCloseStates.Ok)
            {
                return;
            }

            #region Open project
            var openCommand = new FileOpenCommand();
            // Open returns null when there are no cookies or on an unexpected failure. It returns
            // the same instance with a NotFound or Locked status when the server refuses, and
            // Content is then never set.
            using (var file = Open(new ServerFile(push.BusinessObject.Id)))
            {
                if (file == null)
                {
                    return;
                }

                // The server still reports the project locked (416 in Open). The push is turned
                // into a release request with sender and receiver swapped, and this same popup is
                // shown again. This repeats as long as the user keeps confirming and the server
                // keeps answering InUse.
                if (file.Status == FileStatus.InUse)
                {
                    push.ActionType = CloudProjectActionType.RequestToRelease;
                    var temp = push.SenderId;
                    push.SenderId = push.ReceiverId;
                    push.ReceiverId = temp;
                    ShowProjectHasBeenReleasedPopup(push);
                    return;
                }

                // Covers NotFound, where Open returns the instance with its status set but without
                // content.
                if (file.Content == null)
                {
                    return;
                }

                // GetFullPath normalizes both paths. This lets the prefix check compare resolved
                // locations and not raw strings.
                string rootPath = Path.GetFullPath(GetTiaTemporaryRootPath());
                // The file name comes from the push. A name such as "..\\x" would resolve to the
                // temp folder's parent, as C:\Temp\x.tiacloud for a root of
                // C:\Temp\TiaSelectionProjects\.
                string tempPath = Path.GetFullPath(Path.Combine(rootPath, push.BusinessObject.Name + ".tiacloud"));
                // That resolved path does not start with the root, so the project is not written
                // anywhere outside the temp folder.
                if (!tempPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                // FileMode.Create overwrites an earlier download of a project with the same name.
                using (var fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                {
                    file.Content.CopyTo(fileStream);
                }

                // The local command opens the downloaded copy and records it in the recent files
                // list.
                openCommand.FilePath = tempPath;
                openCommand.AddInRecentFiles = true;
                openCommand.Execute(null);
            }

            #endregion
        }

        /// <summary>
        /// Runs when another user asks for the project to be released. After confirmation the local
        /// project is closed, and the requester is told once the close has gone through.
        /// </summary>
        private void ShowRequestToReleasePopup(CloudProjectPush push)
        {
            var viewModel = new ProjectReleaseViewModel(push);
            var result = _popupService.ShowModal<ProjectReleasePopup>(viewModel);
            if (result.ResultState != PopupCloseStates.Ok)
            {
                return;
            }

            // Addressed back to the requester, with this client's current connection id as sender
            // and the same business object.
            var releasePush = new CloudProjectPush
            {
                ActionType = CloudProjectActionType.ReleasingWasSuccessful,
                SenderId = _cloudNotificationService.GetConnectionId(),
                ReceiverId = push.SenderId,
                BusinessObject = push.BusinessObject
            };

            // Closes the project that is open in the application, using the standard close
            // command.
            var closeCommand = new FileCloseCommand();
            closeCommand.Execute(null);
            // If the close was cancelled or did not finish, a file is still open and no release
            // message is sent.
            if (!closeCommand.CommandContext.IsFileOpened())
            {
                _cloudNotificationService.Publish(releasePush);
            }
        }


        /// <summary>
        /// Checks whether Save would accept the files: a login is needed, and every file needs an
        /// id and content. An empty array passes.
        /// </summary>
        public bool CanSave(params ServerFile[] files)
        {
            if (_commercialService.CommercialCookies == null)
            {
                return false;
            }
            // no project may have a invalid id or has no content
            foreach (var file in files)
            {
                // An id that is null or empty fails the check just like missing content.
                if (string.IsNullOrEmpty(file.Id))
                {
                    return false;
                }
                if (file.Content == null)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Sets POST and writes the body. A MemoryStream is sent raw, and any other object is sent
        /// as UTF-8 JSON. Null arguments throw ArgumentNullException.
        /// </summary>
        private void DefinePostDatas(WebRequest request, object postBody)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (postBody == null)
            {
                throw new ArgumentNullException("postBody");
            }

            request.Method = "POST";

            // Stream bodies carry no ContentType. Save uses this branch for project content.
            if (postBody is MemoryStream)
            {
                var memoryStreamPostBody = (MemoryStream) postBody;

                // ContentLength must be set before GetRequestStream, because HttpWebRequest sends
                // the headers when the request stream is opened.
                request.ContentLength = memoryStreamPostBody.Length;
                using (Stream sendStream = request.GetRequestStream())
                {
                    // The buffer is Length bytes, and Read fills it starting at the stream's
                    // current Position.
                    var instream = new byte[memoryStreamPostBody.Length];
                    memoryStreamPostBody.Read(instream, 0, instream.Length);
                    // The stream passed in is closed here, so after a Save the ServerFile.Content
                    // stream can no longer be read.
                    memoryStreamPostBody.Close();
                    sendStream.Write(instream, 0, instream.Length);
                }
                return;
            }

            // Lists of ids become JSON arrays, and objects such as CloudProjectPush or
            // ServerSharingInfo become JSON objects of their public properties.
            request.ContentType = "application/json";
            JavaScriptSerializer jss = new JavaScriptSerializer();
            var json = jss.Serialize(postBody);

            Byte[] byteArray = Encoding.UTF8.GetBytes(json);

            request.ContentLength = byteArray.Length;
            using (Stream sendStream = request.GetRequestStream())
            {
                sendStream.Write(byteArray, 0, byteArray.Length);
            }
        }

        /// <summary>
        /// Builds a GET request with the session cookies, user agent and timeout. DefinePostDatas
        /// later turns it into a POST when a body is needed.
        /// </summary>
        private HttpWebRequest DefineRequest(string apiUrl, int millisecondsTimeout = StandardTimeout, ServerResultTypes resultType = ServerResultTypes.Json)
        {
            #region precondtions

            if (string.IsNullOrEmpty(apiUrl))
            {
                throw new ArgumentNullException("apiUrl");
            }

            // A timeout of 500 is accepted and 499 throws. All timeouts used in this class are
            // 5000 or more.
            if (millisecondsTimeout < 500)
            {
                throw new ArgumentException("timeout is less than 500 milliseconds");
            }

            #endregion

            var request = (HttpWebRequest) WebRequest.Create(apiUrl);
            // Only the two enum values are handled. Any other value, such as a cast integer,
            // throws.
            switch (resultType)
            {
                case ServerResultTypes.Json:
                    request.Accept = "application/json";
                    break;
                case ServerResultTypes.Xml:
                    request.Accept = "application/xml";
                    break;
                default:
                    throw new Exception(string.Format("unkown result type: '{0}'", resultType));
            }
            request.UserAgent = _commercialService.GetUserAgent();
            // GetCookieContainer decides between the commercial service cookies and the local
            // SSOCRED container.
            request.CookieContainer = GetCookieContainer();
            request.Timeout = millisecondsTimeout;

            return request;
        }

        #region IServerFileService

        /// <summary>
        /// Deletes the given projects in one request. The statuses are set the same way for all of
        /// them: Standard on success, NotFound on 404, and Locked on 416. The server uses 416 to mean
        /// the project is locked.
        /// </summary>
        public IEnumerable<ServerFile> Delete(params ServerFile[] files)
        {
            // Without a login nothing is sent, and the result is an empty list, as for an empty
            // input.
            if (_commercialService.CommercialCookies == null)
            {
                return new List<ServerFile>();
            }
            // Callers get back three shapes: the updated input files, an empty list (no login, no
            // input, or an unexpected error), or null when no HTTP response arrived.
            if (files == null || !files.Any())
            {
                return new List<ServerFile>();
            }

            try
            {
                HttpWebRequest request = DefineRequest(DeleteUrl, resultType: ServerResultTypes.Json);
                // All ids go in one JSON array, so the server answers for the whole batch with a
                // single status.
                DefinePostDatas(request, files.Select(file => file.Id).ToList());

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // GetResponse throws a WebException for error codes. This check catches other
                    // non-OK codes such as 204, and the general catch turns them into an empty
                    // list.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                    }

                    // The files are returned with status Standard even though they were removed, so
                    // callers cannot tell success from these statuses alone.
                    files.ForEach(file => file.Status = FileStatus.Active);
                    return files.ToList();
                }
            }
            catch (WebException exception)
            {
                // Timeouts and connection failures have no HTTP response and return null without
                // logging.
                var httpWebResponse = exception.Response as HttpWebResponse;
                if (httpWebResponse == null)
                {
                    return null;
                }

                switch (httpWebResponse.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        files.ForEach(file => file.Status = FileStatus.NotFound);
                        return files.ToList();
                    // 416 marks every file InUse. Code 416 means a locked project here, not a
                    // range error.
                    case HttpStatusCode.RequestedRangeNotSatisfiable:
                        files.ForEach(file => file.Status = FileStatus.InUse);
                        return files.ToList();
                    // Any other HTTP error is logged with the response message and gives an empty
                    // list.
                    default:
                        _logger.Error(new ServerFileException("Could not remove server projects. Look at inner exception",
                            new Exception(exception.GetResponseMessage(), exception)), this);
                        return new List<ServerFile>();
                }
            }
            catch (Exception exception)
            {
                _logger.Error(new ServerFileException("Could not remove server projects. Look at inner exception", exception), this);
                return new List<ServerFile>();
            }
        }

        /// <summary>
        /// Each helper builds a fresh JavaScriptSerializer and deserializes the whole response text
        /// into one value.
        /// </summary>
        private static bool DeserializeBoolean(string json)
        {
            var jss = new JavaScriptSerializer();
            return jss.Deserialize<bool>(json);
        }

        private static string DeserializeString(string json)
        {
            var jss = new JavaScriptSerializer();
            return jss.Deserialize<string>(json);
        }

        private static IEnumerable<ServerFile> DeserializeServerFiles(string json)
        {
            var jss = new JavaScriptSerializer();
            return jss.Deserialize<IEnumerable<ServerFile>>(json);
        }

        private static ServerSharingInfo DeserializeSharingInfo(string json)
        {
            var jss = new JavaScriptSerializer();
            return jss.Deserialize<ServerSharingInfo>(json);
        }

        /// <summary>
        /// Returns the cookie container for every request. In the main environment this is the
        /// commercial service's own container, and elsewhere it is a local one holding an SSOCRED
        /// cookie with the user name.
        /// </summary>
        private CookieContainer GetCookieContainer()
        {
            // The environment is decided from the configured root URL, so it stays the same for
            // the life of the process.
            if(WebConnectionConstants.IsSiemensEnvironment(RootPath))
            {
                return _commercialService.CommercialCookies;
            }
            if (_debugCookies == null)
            {
                _debugCookies = new CookieContainer();
            }
            // Looks up the existing SSOCRED cookie for the root URL so it is only replaced when
            // the user name has changed.
            Cookie cookie = _debugCookies.GetCookies(new Uri(RootPath))["SSOCRED"];
            // If the user name changes, the new cookie replaces the old one because name, domain
            // and path are the same.
            if (cookie == null
                || cookie.Value != _commercialService.GetUsername())
            {
                _debugCookies.Add(new Uri(RootPath), new Cookie("SSOCRED", _commercialService.GetUsername()));
            }
            return _debugCookies;
        }

        /// <summary>
        /// Tells the server the solution is closed. Without a login it returns without sending
        /// anything.
        /// </summary>
        public void CloseSolution()
        {
            if (_commercialService.CommercialCookies == null)
            {
                return;
            }
           
            try
            {
                HttpWebRequest request = DefineRequest(CloseSolutionUrl, resultType: ServerResultTypes.Json);
                // The response is disposed right away, since its body is not used. Unlike the
                // other calls, failures are rethrown to the caller after they are logged.
                using (request.GetResponse())
                {
                }
            }
            catch (WebException webException)
            {
                var error = new ServerFileException("Could close Solution. Look at inner exception", new Exception(webException.GetResponseMessage(), webException));
                _logger.Error(error, this);
                throw error;
            }
        }

        /// <summary>
        /// Returns the user's server projects newest first. Every failure is logged and gives an
        /// empty sequence, so callers cannot tell an error from an empty project list.
        /// </summary>
        public IEnumerable<ServerFile> GetFiles()
        {
            if (_commercialService.CommercialCookies == null)
            {
                return new List<ServerFile>();
            }

            try
            {
                HttpWebRequest request = DefineRequest(GetFilesUrl, resultType: ServerResultTypes.Json);
                // The response is disposed after its body has been read completely. Both using
                // blocks cover the deserialization.
                using (var response = request.GetResponse())
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        return new List<ServerFile>();
                    }

                    string result;
                    using (var reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();
                    }
                    // Sorts on LastWriteTime ticks in descending order. For two files written at
                    // 10:00 and 11:00, the 11:00 one comes first.
                    return DeserializeServerFiles(result).OrderByDescending(file => file.LastWriteTime.Ticks).ToList();
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not load server files. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));
                _logger.Error(serverFileException, this);
                // A WebException logs the server's response message as well. The general catch
                // logs just the exception.
                return Enumerable.Empty<ServerFile>();
            }
            catch (Exception exception)
            {
                var serverFileException = new ServerFileException("Could not load server files. Look at inner exception", exception);
                _logger.Error(serverFileException, this);
                return Enumerable.Empty<ServerFile>();
            }
        }

        /// <summary>
        /// Locks the given projects on the server with one batch request. Returns true only on 200,
        /// and logs and returns false on any error.
        /// </summary>
        public bool LockProjects(params ServerFile[] files)
        {
            if (_commercialService.CommercialCookies == null)
            {
                return false;
            }
            // Nothing to lock counts as success, but a missing login returns false before this
            // check.
            if (files == null || !files.Any())
            {
                return true;
            }

            try
            {
                HttpWebRequest request = DefineRequest(LockUrl, resultType: ServerResultTypes.Json);
                DefinePostDatas(request, files.Select(file => file.Id).ToList());

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not lock server projects. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));

                _logger.Error(serverFileException, this);
                return false;
            }
            catch (Exception exception)
            {
                var serverFileException = new ServerFileException("Could not lock server projects. Look at inner exception", exception);
                _logger.Error(serverFileException, this);
                return false;
            }
        }

        /// <summary>
        /// Handler for the end of a login change. It only acts when the new state has cookies, and
        /// a logout is ignored here.
        /// </summary>
        private void OnMallConnectionChanged()
        {
            if (_commercialService.CommercialCookies == null)
            {
                return;
            }

            // Runs synchronously on the thread that raised the event, before SignalR setup starts.
            InitializeCloudConnection();
            // InitSignalR starts its own Task.Run, so this outer task only launches that work and
            // ends.
            Task.Factory.StartNew(InitSignalR);
        }

        /// <summary>
        /// Calls InitCloudConnection and logs a failure without rethrowing, so the login flow goes
        /// on even if the cloud cannot be prepared.
        /// </summary>
        private void InitializeCloudConnection()
        {
            // The request is built outside the try, so only response errors are caught and logged
            // here.
            var request = DefineRequest(InitCloudConnectionUrl, resultType: ServerResultTypes.Json);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception("Could not initialize cloud");
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(new Exception("Could not initialize cloud", e), this);
            }
        }

        /// <summary>
        /// Handler for the start of a login change. It closes the server session while the old
        /// cookies are still present, and then drops the local debug cookies.
        /// </summary>
        private void OnMallConnectionChanging()
        {
            if (_commercialService.CommercialCookies == null)
            {
                return;
            }

            try
            {
                // The 5 s timeout keeps a slow or unreachable server from holding up the login
                // change for the standard 20 s.
                var request = DefineRequest(CloseSession, millisecondsTimeout: 5000, resultType: ServerResultTypes.Json);
                // The response is disposed right away, since its body is not used.
                using (request.GetResponse())
                {
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not close session. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));
                _logger.Error(serverFileException, this);
            }
            catch (Exception exception)
            {
                var serverFileException = new ServerFileException("Could not close session. Look at inner exception", exception);
                _logger.Error(serverFileException, this);
            }
            finally
            {
                // Runs on success and on failure alike, so the next GetCookieContainer call builds
                // a fresh container for the new user.
                _debugCookies = null;
            }
        }

        /// <summary>
        /// Downloads a project's content into file.Content and returns the same instance. Null
        /// means no login, no HTTP response, or an unhandled error. A null file throws, but only
        /// after the login check.
        /// </summary>
        public ServerFile Open(ServerFile file)
        {
            if (_commercialService.CommercialCookies == null)
            {
                return null;
            }
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            try
            {
                // The id is put into the query string as it stands.
                var uriString = string.Format("{0}?fileId={1}", OpenUrl, file.Id);
                // Project downloads get the 5 min timeout and ask for XML.
                HttpWebRequest request = DefineRequest(uriString, UploadTimeout, ServerResultTypes.Xml);

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    // 204 is treated as an error, so it ends in the general catch, is logged, and
                    // returns null.
                    if (response.StatusCode == HttpStatusCode.NoContent)
                    {
                        throw new Exception("Obsolete process: The current release status still provides 'NoContent' back. " +
                                            string.Format("With V2016.1 descriptive error messages are passed.{0}({1})", Environment.NewLine,
                                                response.GetResponseMessage()));
                    }

                  

                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            throw new Exception("response has no result stream");
                        }
                        // Buffering into a MemoryStream keeps the content readable after the
                        // response is disposed. The caller owns and disposes the stream.
                        var memoryStream = new MemoryStream();
                        responseStream.CopyTo(memoryStream);                         
                        // Rewinds so readers such as ShowProjectHasBeenReleasedPopup copy the
                        // content from the start.
                        memoryStream.Position = 0;
                        // Only Content changes on success, and Status stays whatever the caller
                        // passed in.
                        file.Content = memoryStream;
                        return file;
                    }
                }
            }
            catch (WebException exception)
            {
                // Status codes are mapped as for Delete: a missing response gives null, 404 gives
                // NotFound, and 416 gives Locked (locked). All other codes are logged and give
                // null.
                var httpWebResponse = exception.Response as HttpWebResponse;
                if (httpWebResponse == null)
                {
                    return null;
                }

                switch (httpWebResponse.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        file.Status = FileStatus.NotFound;
                        return file;
                    case HttpStatusCode.RequestedRangeNotSatisfiable:
                        file.Status = FileStatus.InUse;
                        return file;
                    default:
                        _logger.Error(new ServerFileException("Could not open server projects. Look at inner exception",
                            new Exception(exception.GetResponseMessage(), exception)), this);
                        return null;
                }
            }
            catch (Exception exception)
            {
                _logger.Error(new ServerFileException("Could not open server project. Look at inner exception", exception), this);
                return null;
            }
        }

        /// <summary>
        /// Asks the server which user holds the lock on a project and returns that value as a
        /// string. An empty id gives null, and response errors are logged and give null.
        /// </summary>
        public string SignalRGetLockingUser(string projectId)
        {
            if (string.IsNullOrEmpty(projectId))
            {
                return null;
            }

            // The query is sent as a CloudProjectPush that holds only the project id and the
            // GetLockingUser action.
            CloudProjectPush data = new CloudProjectPush
            {
                BusinessObject = new TstCloud.Business.Web.Models.WebBusinessObject {Id = projectId},
                ActionType = CloudProjectActionType.GetLockingUser
            };

            // Building the request and writing the body happen before the try, so errors while
            // connecting for the body reach the caller.
            HttpWebRequest request = DefineRequest(SignalRFindUserUri, resultType: ServerResultTypes.Json);
            DefinePostDatas(request, data);

            try
            {
                using (var response = request.GetResponse())
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            return null;
                        }

                        string result;
                        using (var reader = new StreamReader(responseStream))
                        {
                            result = reader.ReadToEnd();
                        }
                        // The server answers with a JSON string, which is decoded here into a
                        // plain string.
                        return DeserializeString(result);
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(new CloudNotificationServiceException("No User found", exception), this);
            }

            return null;
        }

        /// <summary>
        /// Tells the server which SignalR connection belongs to the current session, so pushes can
        /// be routed to this client. InitSignalR calls it before subscribing.
        /// </summary>
        public void SignalRRegistAtHub(string connectionId)
        {
            if (string.IsNullOrEmpty(connectionId))
            {
                return;
            }

            // The connection id is put into the query string as it stands.
            var path = string.Format("{0}?connectionId={1}", SignalRRegistUri, connectionId);
            HttpWebRequest request = DefineRequest(path, resultType: ServerResultTypes.Json);

            try
            {
                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception("Slient could not be connected To SignalRHub");
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(new CloudNotificationServiceException("Slient could not be connected To SignalRHub", exception), this);
            }
        }

        /// <summary>
        /// Uploads each file with content in its own request and then marks all files Active. See
        /// CanSave for the checks done before a save.
        /// </summary>
        public IEnumerable<ServerFile> Save(params ServerFile[] files)
        {
            if (_commercialService.CommercialCookies == null)
            {
                return new List<ServerFile>();
            }

            try
            {
                // Files are uploaded one after another. A failure partway through leaves earlier
                // files already saved on the server.
                foreach (ServerFile file in files)
                {
                    // Files without content are skipped, but they are still marked Active and
                    // returned at the end.
                    if (file.Content != null)
                    {
                        // For example, a 25 MiB upload is 26,214,400 bytes times ConversionFactor,
                        // which gives 25.0. That is over the limit of 20, so it throws. A file of
                        // exactly 20 MiB gives 20.0 and passes.
                        double sizeInMb = file.Content.Length * ConversionFactor;
                        if (sizeInMb > MaxFileSize)
                        {
                            throw new MaxUploadSizeExceededException(file.Name, sizeInMb, MaxFileSize);
                        }

                        HttpWebRequest request = DefineRequest(SaveUrl, UploadTimeout, ServerResultTypes.Json);
                        // The content stream is sent raw and closed by DefinePostDatas.
                        DefinePostDatas(request, file.Content);

                        using (HttpWebResponse response = (HttpWebResponse) request.GetResponse())
                        {
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                throw new Exception(string.Format("The server has the code '{0}' sent when you save the projects.", response.StatusCode));
                            }
                        }
                    }
                }

                //update status of saved projects
                files.ForEach(file => file.Status = FileStatus.Active);
                // Recorded once per successful call, whatever the number of files. The returned
                // task is not awaited.
                _statisticsService.RecordAsync(StatisticsEventIds.CloudSave);
                return files.ToList();
            }
            catch (WebException exception)
            {
                // No HTTP response, such as after a timeout, returns null without logging.
                if (!(exception.Response is HttpWebResponse))
                {
                    return null;
                }

                var statusCode = ((HttpWebResponse) exception.Response).StatusCode;
                // 416 means a project is locked by someone else. All files are then marked Locked,
                // even ones that were already uploaded earlier in this call.
                if (statusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    files.ForEach(file => file.Status = FileStatus.InUse);
                    return files;
                }

                _logger.Error(
                    new ServerFileException("Could not save server projects.Look at inner exception", new Exception(exception.GetResponseMessage(), exception)),
                    this);
                // Other HTTP errors are logged and return null, while non-web errors return an
                // empty list. The exception filter lets MaxUploadSizeExceededException pass
                // through to the caller.
                return null;
            }
            catch (Exception exception) when (!(exception is MaxUploadSizeExceededException))
            {
                _logger.Error(new ServerFileException("Could not save server projects. Look at inner exception", exception),
                    this);
                return new List<ServerFile>();
            }
        }

        /// <summary>
        /// Enables sharing for a project and returns the sharing info the server creates.
        /// WebExceptions are logged and give null, and other exceptions reach the caller.
        /// </summary>
        public ServerSharingInfo SharingActivate(ServerFile file, bool isCollaborativeWorking)
        {
            if (file == null)
            {
                return null;
            }
            try
            {
                // string.Format writes the flag as "True" or "False".
                var uriString = string.Format("{0}?fileId={1}&isCollaborativeWorking={2}", SharingActivateUrl, file.Id, isCollaborativeWorking);
                HttpWebRequest request = DefineRequest(uriString, resultType: ServerResultTypes.Json);

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                    }

                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            return null;
                        }
                        string result;
                        using (var reader = new StreamReader(responseStream))
                        {
                            result = reader.ReadToEnd();
                        }
                        return DeserializeSharingInfo(result);
                    }
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not activate sharing of project. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));
                _logger.Error(serverFileException, this);
                return null;
            }
        }

        /// <summary>
        /// Sends sharing info to the server and receives the shared project's content. On success
        /// it returns a new ServerFile with the shared id, the project name and buffered content.
        /// </summary>
        public ServerFile SharingApplyAndReceive(ServerSharingInfo sharingInfo)
        {
            if (sharingInfo == null)
            {
                return null;
            }
            try
            {
                // Moves project content, so it uses the upload timeout and asks for XML like Open.
                HttpWebRequest request = DefineRequest(SharingApplyAndReceiveUrl, UploadTimeout, ServerResultTypes.Xml);
                DefinePostDatas(request, sharingInfo);

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                    }

                    //is there answer from server
                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            throw new Exception("response has no result stream");
                        }
                        var memoryStream = new MemoryStream();
                        responseStream.CopyTo(memoryStream);
                        memoryStream.Position = 0;
                        // The returned file owns the MemoryStream, which starts at position 0.
                        return new ServerFile(sharingInfo.SharedId) { Content = memoryStream, Name = sharingInfo.ProjectName};
                    }
                }
            }
            catch (WebException exception)
            {
                if (!(exception.Response is HttpWebResponse))
                {
                    return null;
                }

                HttpStatusCode serverStatus = ((HttpWebResponse) exception.Response).StatusCode;
                switch (serverStatus)
                {
                    // 403 and 404 are logged and return a fresh ServerFile carrying only the
                    // status, not null, so callers can show a specific reason.
                    case HttpStatusCode.Forbidden:
                        _logger.Error(new ServerFileException("Not authorized",
                            new Exception(exception.GetResponseMessage(), exception)), this);
                        return new ServerFile{ Status = FileStatus.NotAuthorized};
                    case HttpStatusCode.NotFound:
                        _logger.Error(
                            new ServerFileException("Project not found with SharingInformation",
                                new Exception(exception.GetResponseMessage(), exception)), this);
                        return new ServerFile { Status = FileStatus.NotFound };
                }
                // 416 means locked, as in the other calls, and is returned as InUse without
                // logging.
                if (serverStatus == HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    return new ServerFile{ Status = FileStatus.InUse};
                }

                _logger.Error(new ServerFileException("Could not apply sharing of project. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception)), this);
                return null;
            }
            catch (Exception exception)
            {
                _logger.Error(new ServerFileException("Could not apply sharing of project. Look at inner exception", exception), this);
                return null;
            }
        }

        /// <summary>
        /// Turns off sharing for a project and returns the server's JSON boolean. A missing
        /// response stream or a WebException gives false, and other exceptions reach the caller.
        /// </summary>
        public bool SharingDeactivate(ServerFile file)
        {
            if (file == null)
            {
                return false;
            }
            try
            {
                // The file id is put into the query string as it stands.
                var uriString = string.Format("{0}?fileId={1}", SharingDeactivateUrl, file.Id);
                HttpWebRequest request = DefineRequest(uriString, resultType: ServerResultTypes.Json);

                using (HttpWebResponse response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                    }
                    //is there answer from server
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null) //kein rueckgabewert
                        {
                            return false;
                        }
                        string result;
                        using (var reader = new StreamReader(responseStream))
                        {
                            result = reader.ReadToEnd();
                        }
                        var jss = new JavaScriptSerializer();
                        // Decodes the body the same way as DeserializeBoolean.
                        return jss.Deserialize<bool>(result);
                    }
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not deactivate sharing of project. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));
                _logger.Error(serverFileException, this);
                return false;
            }
        }

        /// <summary>
        /// Reads the current sharing info for a project. Errors come back as null, an empty info
        /// object, or an info object holding only the project name, depending on the status code.
        /// </summary>
        public ServerSharingInfo SharingGetExistingInformation(ServerFile file)
        {
            if (file == null)
            {
                return null;
            }
            try
            {
                var uriString = string.Format("{0}?fileId={1}", SharingGetExistingInformationUrl, file.Id);
                HttpWebRequest request = DefineRequest(uriString, resultType: ServerResultTypes.Json);

                using (HttpWebResponse response = (HttpWebResponse) request.GetResponse())
                {
                    //is there answer from server
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                    }

                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            return null;
                        }
                        string result;
                        using (var reader = new StreamReader(responseStream))
                        {
                            result = reader.ReadToEnd();
                        }
                        return DeserializeSharingInfo(result);
                    }
                }
            }
            catch (WebException exception)
            {
                if (!(exception.Response is HttpWebResponse))
                {
                    return null;
                }

                HttpStatusCode serverStatus = ((HttpWebResponse) exception.Response).StatusCode;
                // The result tells callers what happened: null for no response, 401 or other
                // errors, and an object for 400 and 404.
                switch (serverStatus)
                {
                    case HttpStatusCode.Unauthorized:
                        _logger.Error(new ServerFileException("Not authorized",
                            new Exception(exception.GetResponseMessage(), exception)), this);
                        return null;
                    // 400 is logged as an error and returns an info object with no values set.
                    case HttpStatusCode.BadRequest:
                        _logger.Error(
                            new ServerFileException("Could not find any Project. Look at inner exception",
                                new Exception(exception.GetResponseMessage(), exception)), this);
                        return new ServerSharingInfo
                        {
                            
                        };
                    // 404 means the server found no sharing for this id. It is logged only as info
                    // and returns an object carrying just the local project name.
                    case HttpStatusCode.NotFound:
                        _logger.Info(
                            new ServerFileException(string.Format("Could not find sharing of project with id: {0}. Look at inner exception", file.Id),
                                new Exception(exception.GetResponseMessage(), exception)), this);
                        return new ServerSharingInfo
                        {
                            ProjectName = file.Name
                        };
                    default:
                        _logger.Error(new ServerFileException("Error while getting Sharing of a Project. Look at inner exception",
                            new Exception(exception.GetResponseMessage(), exception)), this);
                        return null;
                }
            }
            catch (Exception exception)
            {
                _logger.Error(new ServerFileException("Error while getting Sharing of a Project. Look at inner exception", exception), this);
                return null;
            }
        }

        /// <summary>
        /// Sends the whole changed sharing info as a JSON body. Returns true only on 200, and any
        /// failure is logged and returns false.
        /// </summary>
        public bool SharingModify(ServerSharingInfo currentSharingInfo)
        {
            if (currentSharingInfo == null)
            {
                return false;
            }
            try
            {
                HttpWebRequest request = DefineRequest(SharingModifyUrl, resultType: ServerResultTypes.Json);
                // The JSON holds the public properties of ServerSharingInfo as the caller filled
                // them in.
                DefinePostDatas(request, currentSharingInfo);

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not modify existing Sharing. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));

                _logger.Error(serverFileException, this);
                return false;
            }
            catch (Exception exception)
            {
                var serverFileException = new ServerFileException("Could not modify existing Sharing. Look at inner exception", exception);
                _logger.Error(serverFileException, this);
                return false;
            }
        }

        /// <summary>
        /// Unlocks the given projects with one batch request. The rules match LockProjects: no
        /// login gives false, no files gives true, and errors are logged and give false.
        /// </summary>
        public bool UnlockFile(params ServerFile[] files)
        {
            if (_commercialService.CommercialCookies == null)
            {
                return false;
            }
            // An empty or null array succeeds without a request, but only after the login check.
            if (files == null || !files.Any())
            {
                return true;
            }

            try
            {
                HttpWebRequest request = DefineRequest(UnlockUrl, resultType: ServerResultTypes.Json);
                DefinePostDatas(request, files.Select(file => file.Id).ToList());

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    throw new Exception(string.Format("server send status code '{0}'", response.StatusCode));
                }
            }
            catch (WebException exception)
            {
                var serverFileException = new ServerFileException("Could not unlock server projects. Look at inner exception",
                    new Exception(exception.GetResponseMessage(), exception));
                _logger.Error(serverFileException, this);
                return false;
            }
            catch (Exception exception)
            {
                var serverFileException = new ServerFileException("Could not unlock server projects. Look at inner exception", exception);
                _logger.Error(serverFileException, this);
                return false;
            }
        }
        

        #endregion
    }
}
