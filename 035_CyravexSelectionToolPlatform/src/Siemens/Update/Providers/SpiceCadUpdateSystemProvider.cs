/*
 * Downloads an update for the entry application from a remote XML manifest and stages it for an
 * external updater. The constructor resolves services, builds one shared WebClient and reads local
 * update settings from an XML file in the data folder. Check downloads the online manifest into
 * the application folder, parses it into _onlineUpdateData and returns the running and new
 * versions. Download depends on that field, so a successful Check must come first. Download
 * fetches the updater executable and the source archive into TargetUpdateFolder, unpacks the
 * archive and passes both versions to TstUpdaterInfosExtensions.Create. Any failure during
 * Download is logged and the whole update folder is removed.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Web;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects;
using Cyravex.ServiceLocation;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
namespace Cyravex.SelectionTool.Platform.Siemens.Update.Providers
{
    /// <summary>
    /// Provides the update system provider for the spicecad system
    /// </summary>
    internal class SpiceCadUpdateSystemProvider : UpdateSystemProvider
    {
        #region Constants (2)

        /// <summary>
        /// Local settings file, read once in the constructor from the data folder below the entry
        /// assembly folder.
        /// </summary>
        private const string UpdateXmlFile = "UpdateDatas.xml";
        /// <summary>
        /// Target name for the downloaded online manifest in the entry assembly folder; each check
        /// overwrites it.
        /// </summary>
        private const string SelectionToolVersion = "SelectionToolVersion.xml";

        #endregion

        #region Fields (7)

        /// <summary>
        /// Supplies XmlFileName, the manifest location used when the editions service gives no URL
        /// of its own.
        /// </summary>
        private readonly LocalUpdateData _localUpdateData;
        /// <summary>
        /// One client shared by the manifest download and both component downloads; it is null when
        /// DefineWebClient failed, and GetOnlineUpdateData then returns null.
        /// </summary>
        private readonly WebClient _updateWebClient;
        /// <summary>
        /// These service fields stay null when no service locator is available, because
        /// DefineServices returns early.
        /// </summary>
        private IAppSettings _appSettings;
        private IConnectionService _connectionService;
        private IEditionsService _editionsService;
        private ILocaleAppComponent _localeAppComponent;
        /// <summary>
        /// Written by Check and read by Download; it is null until a check has downloaded and
        /// parsed a manifest.
        /// </summary>
        private OnlineUpdateData _onlineUpdateData;
        #endregion

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="SpiceCadUpdateSystemProvider" /> class.
        /// </summary>
        public SpiceCadUpdateSystemProvider()
            : base("SPICECAD")
        {
            // Services must be resolved before the web client is built, because DefineWebClient
            // reads the user agent from _connectionService.
            DefineServices();
            _updateWebClient = DefineWebClient();
            // The folder is wrapped in FileInfo to get an absolute FullName; an empty result is
            // rejected before any path is combined.
            var directoryInfo = new FileInfo(AssemblyHelper.GetEntryAssemblyFolder());
            if (String.IsNullOrEmpty(directoryInfo.FullName))
            {
                throw new UpdateException("Assembly folder has no directory name");
            }
            // The file is expected at entry folder, then ConfigurationHelper.DataFolderPath, then
            // UpdateDatas.xml.
            var localUpdateXmlFile = Path.Combine(directoryInfo.FullName, ConfigurationHelper.DataFolderPath, UpdateXmlFile);
            _localUpdateData = UpdateHelper.ReadXmlFileData<LocalUpdateData>(localUpdateXmlFile);
        }

        #endregion

        #region Methods (7)

        // Protected Methods (3) 

        /// <summary>
        /// Check for updates
        /// </summary>
        protected internal override UpdateInformation Check(UpdateProgressEventHandler updateProgress)
        {
            // No connection gives null, which is the same result a caller sees when there is no
            // update.
            if (!_connectionService.CheckInternetConnection())
            {
                return null;
            }

            _onlineUpdateData = GetOnlineUpdateData(_localUpdateData);
            // Progress reaches 50 even when the manifest could not be read, before the null test
            // below.
            updateProgress.Invoke(UpdateSteps.Check, 50);

            if (_onlineUpdateData == null)
            {
                return null;
            }

            // The running version comes from the entry assembly and the offered version from the
            // manifest; this method leaves the comparison to its caller.
            var assemblyVersion = AssemblyHelper.GetEntryAssembly().GetAssemblyVersion();
            return new UpdateInformation
            {
                Version = assemblyVersion,
                Edition = _appSettings.ActualEdition,
                AppName = _appSettings.ApplicationTitle,
                Language = _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName,
                NewVersion = _onlineUpdateData.NewVersion
            };
        }
        private void DefineServices()
        {
            // Without a locator every service field stays null.
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            _connectionService = serviceLocator.GetInstance<IConnectionService>();
            _appSettings = serviceLocator.GetInstance<IAppSettings>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _editionsService = serviceLocator.GetInstance<IEditionsService>();
        }
        private WebClient DefineWebClient()
        {
            try
            {
                var webProxy = WebRequest.DefaultWebProxy;
                // The default proxy is given the current user's network credentials, so a proxy
                // that needs authentication can pass the requests.
                webProxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                WebClient webClient;
                // The proxy is set explicitly only when it is not bypassed for the vendor host;
                // otherwise a plain client is used.
                if (!webProxy.IsBypassed(new Uri("https://www.vendor.example")))
                {
                    webClient = new WebClient { Proxy = webProxy };
                }
                else
                {
                    webClient = new WebClient();
                }

                // The user agent is set once here and is sent with every request this shared
                // client makes.
                webClient.Headers[HttpRequestHeader.UserAgent] = _connectionService.GetUserAgent();
                return webClient;
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into a null client, which GetOnlineUpdateData
                // checks before use.
                Logger.Error(ex, this);
                return null;
            }
        }

        /// <summary>
        /// Download updates
        /// </summary>
        protected internal override void Download(UpdateProgressEventHandler updateProgress)
        {
            try
            {
                if (!Directory.Exists(TargetUpdateFolder))
                {
                    Directory.CreateDirectory(TargetUpdateFolder);
                }

                // The updater executable is fetched first with base progress 10, then the archive
                // with base 20; each callback passes the per-file percentage as detail.
                var localNewUpdaterExeFileName = DownloadComponent(TargetUpdateFolder, _onlineUpdateData.NewUpdaterExe, _onlineUpdateData.NewUpdaterExeUrl, 
                    detailsPercent => updateProgress.Invoke(UpdateSteps.Download, 10, detailsPercent));

                var localFileName = DownloadComponent(TargetUpdateFolder, _onlineUpdateData.SrcFileName, _onlineUpdateData.SrcUrl, 
                    detailsPercent => updateProgress.Invoke(UpdateSteps.Download, 20, detailsPercent));

                updateProgress.Invoke(UpdateSteps.Download, 90);
                // Unpack deletes the archive after extracting it, so only the extracted files
                // remain next to the updater.
                Unpack(localFileName, TargetUpdateFolder, updateProgress);
                // Create receives the local updater path, the update folder, UpdateSystem, the
                // current assembly version and the manifest version.
                TstUpdaterInfosExtensions.Create(true, localNewUpdaterExeFileName, TargetUpdateFolder, UpdateSystem,
                    AssemblyHelper.GetEntryAssembly().GetAssemblyVersion(), _onlineUpdateData.NewVersion);
            }
            catch (Exception ex)
            {
                // Deleting the folder on failure means a partly downloaded update is never left
                // for Execute to start.
                Logger.Error(new UpdateException($"Load update content failed. Look at inner exception: {ex}", ex), this);
                DeleteDownloadedFiles();
            }
        }
        /// <summary>
        /// Downloads one file and blocks until it finishes: it starts an asynchronous download,
        /// polls a flag every 200 ms until the completion handler sets it, then returns the target
        /// path or throws the recorded error.
        /// </summary>
        private string DownloadComponent(string baseFolder, string fileName, string url, Action<double> downloadProgress)
        {
            if (string.IsNullOrEmpty(baseFolder))
            {
                throw new ArgumentNullException(nameof(baseFolder));
            }

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException(nameof(url));
            }

            // Containment test: with baseFolder C:\App\Updates and fileName ..\x.exe, the full
            // target C:\App\x.exe does not start with C:\App\Updates\, so an UpdateException is
            // thrown before anything is written.
            var targetPath = Path.Combine(baseFolder, fileName);
            var basePath = Path.GetFullPath(baseFolder);
            // The trailing separator stops a sibling folder such as C:\App\UpdatesX from passing
            // the prefix test.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            if (!Path.GetFullPath(targetPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new UpdateException($"File name '{fileName}' points outside of the update folder.");
            }
            var downloadCompleted = false;
            Exception downloadError = null;

            // The flag is set in finally, so the wait loop ends even if creating the exception
            // throws.
            AsyncCompletedEventHandler downloadFileCompletedHandler = (object sender, AsyncCompletedEventArgs args) =>
            {
                try
                {
                    if (args.Cancelled || args.Error != null)
                    {
                        // Cancellation and failure are both recorded as an UpdateException and
                        // rethrown on the calling thread after the wait.
                        downloadError = new UpdateException($"Download aborted. Look at inner exception: {args.Error}", args.Error);
                    }
                }
                finally
                {
                    downloadCompleted = true;
                }
            };

            DownloadProgressChangedEventHandler downloadProgressChangedHandler = (object sender, DownloadProgressChangedEventArgs args) =>
            {
                // Percentage of bytes received, for example 512 of 2048 bytes gives 25.
                downloadProgress?.Invoke((args.BytesReceived/(double)args.TotalBytesToReceive) * 100);
            };

            // Handlers are attached for this call only and removed afterwards, because the client
            // is shared and leftover handlers would fire for later downloads.
            _updateWebClient.DownloadFileCompleted += downloadFileCompletedHandler;
            _updateWebClient.DownloadProgressChanged += downloadProgressChangedHandler;
            _updateWebClient.DownloadFileAsync(new Uri(url), targetPath);

            while (!downloadCompleted)
            {
                Task.Delay(200).Wait();
            }

            _updateWebClient.DownloadFileCompleted -= downloadFileCompletedHandler;
            _updateWebClient.DownloadProgressChanged -= downloadProgressChangedHandler;

            if (downloadError != null)
            {
                throw downloadError;
            }

            return targetPath;
        }

        /// <summary>
        /// Get update history
        /// </summary>
        protected internal override AppHistory GetHistory(string appName)
        {
            // This provider supplies no history; any non-empty name returns null.
            if (string.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException(nameof(appName));
            }

            return null;
        }
        /// <summary>
        /// Fetches and parses the online manifest, returning null when no client or location exists
        /// or when any step fails.
        /// </summary>
        private OnlineUpdateData GetOnlineUpdateData(LocalUpdateData localUpdateData)
        {
            var onlineXml = localUpdateData.XmlFileName;
            // A URL from the editions service takes precedence over XmlFileName from the local
            // settings.
            if (!String.IsNullOrEmpty(_editionsService.UpdateVersionXmlUrl))
            {
                onlineXml = _editionsService.UpdateVersionXmlUrl;
            }

            if (_updateWebClient == null || String.IsNullOrEmpty(onlineXml))
            {
                return null;
            }

            try
            {
                string localFile = Path.Combine(AssemblyHelper.GetEntryAssemblyFolder(), SelectionToolVersion);
                // DownloadFile blocks until the manifest is saved, so it can be parsed right
                // after.
                _updateWebClient.DownloadFile(onlineXml, localFile);
                return UpdateHelper.ReadXmlFileData<OnlineUpdateData>(localFile);
            }
            catch (Exception ex)
            {
                // Errors become null, so Check reports no update instead of throwing.
                Logger.Error(new UpdateException($"Load online update informations failed. Look at inner excption: {ex}", ex), this);
                return null;
            }
        }

        #endregion
    }
}
