/*
 * Checks for and fetches updates from a cloud service through POST and GET calls made by
 * IConnectionService. Check posts the current version, edition, title and language, and keeps the
 * reply in _updateInformations only when it carries a ReleaseToken. Download requires that stored
 * reply. It adds hashes of the local files, posts the reply again to get package tokens, then
 * fetches and unpacks the source and updater packages into TargetUpdateFolder and records the
 * updater executable. Every asynchronous request is waited on, so all methods return only after
 * their calls complete. GetHistory asks for release history by application name and language.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Web;
using Cyravex.IO;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects;
using Cyravex.ServiceLocation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.Update.Providers
{
    /// <summary>
    /// Provides the update system provider for the tst cloud system
    /// </summary>
    internal class TstCloudUpdateSystemProvider : UpdateSystemProvider
    {
        #region Fields (4)

        /// <summary>
        /// These service fields stay null when no service locator is available.
        /// </summary>
        private IAppSettings _appSettings;
        private IConnectionService _connectionService;
        private ILocaleAppComponent _localeAppComponent;
        /// <summary>
        /// Shared between Check and Download: cleared at each check, replaced by the content reply
        /// in Download, and set to null when that request fails.
        /// </summary>
        private UpdateInformation _updateInformations;
        #endregion

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="TstCloudUpdateSystemProvider" /> class.
        /// </summary>
        public TstCloudUpdateSystemProvider() : base("TSTCLOUD")
        {
            DefineServices();
        }

        #endregion

        #region Methods (5)

        // Protected Methods (3) 

        /// <summary>
        /// Check for updates
        /// </summary>
        protected internal override UpdateInformation Check(UpdateProgressEventHandler updateProgress)
        {
            if (!_connectionService.CheckInternetConnection())
            {
                return null;
            }

            var assemblyVersion = AssemblyHelper.GetEntryAssembly().GetAssemblyVersion();
            var updateInformations = new UpdateInformation
            {
                Version = assemblyVersion,
                Edition = _appSettings.ActualEdition,
                AppName = _appSettings.ApplicationTitle,
                Language = _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName
            };
            // Cleared before the request, so a failed or empty reply returns null rather than an
            // earlier check's result.
            _updateInformations = null;

            var checkUrl = _connectionService.GetTstCloudUrl("Api/Admin/Update/HasUpdate");
            var requestSettings = new WebRequestSettings { Timeout = 10_000 };

            _connectionService.MakePost<UpdateInformation>(checkUrl, updateInformations, requestSettings)
                .Then<UpdateInformation>((response, data) =>
                {
                    // A reply without ReleaseToken means no update is offered and leaves the field
                    // null.
                    if (String.IsNullOrEmpty(data?.ReleaseToken))
                    {
                        return;
                    }
                    _updateInformations = data;
                })
                .RunAsync()
                .Wait();

            return _updateInformations;
        }
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if(serviceLocator == null)
            {
                return;
            }
            _connectionService = serviceLocator.GetInstance<IConnectionService>();
            _appSettings = serviceLocator.GetInstance<IAppSettings>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
        }

        /// <summary>
        /// Download updates
        /// </summary>
        protected internal override void Download(UpdateProgressEventHandler updateProgress)
        {
            // Check must have found an update before Download can run.
            if (_updateInformations == null)
            {
                throw new ArgumentNullException(nameof(_updateInformations));
            }

            // Without a connection the method returns silently and nothing is downloaded.
            if (!_connectionService.CheckInternetConnection())
            {
                return;
            }

            try
            {
                // Hashes of the files in the application folder are sent so the service can decide
                // the package content; their progress is reported under base 5.
                _updateInformations.HashFiles = UpdateHelper.GetFilesInfos(AssemblyHelper.GetEntryAssemblyFolder(), 
                    progress => updateProgress.Invoke(UpdateSteps.Download, 5, progress));
                updateProgress.Invoke(UpdateSteps.Download, 35);

                var requestSettings = new WebRequestSettings { Timeout = 100_000 };
                var checkUrl = _connectionService.GetTstCloudUrl("Api/Admin/Update/GetUpdateContent");
                // The content request has a timeout ten times that of the check. Its failure
                // handler logs the error and nulls the field, so the token test below ends the
                // download without throwing.
                _connectionService.MakePost<UpdateInformation>(checkUrl, _updateInformations, requestSettings)
                    .Then<UpdateInformation>((response, data) => { _updateInformations = data; })
                    .Catch((e) =>
                    {
                        Logger.Error(new UpdateException($"Failed to load update content. Look at inner exception: {e}", e), this);
                        _updateInformations = null;
                        return true;
                    })
                    .RunAsync()
                    .Wait();

                updateProgress.Invoke(UpdateSteps.Download, 75);
                // Both package tokens are needed; if either is missing, nothing is written.
                if (String.IsNullOrEmpty(_updateInformations?.SourcePackageToken) ||
                    String.IsNullOrEmpty(_updateInformations.UpdaterPackageToken))
                {
                    return;
                }
                var localSourcesPath = Path.Combine(TargetUpdateFolder, UpdateConstants.DownloadSources);
                // The source package is saved and unpacked first (Unpack deletes the archive),
                // then the updater package.
                SavePackage(_updateInformations.SourcePackageToken, localSourcesPath);
                Unpack(localSourcesPath, TargetUpdateFolder, updateProgress);

                updateProgress.Invoke(UpdateSteps.Download, 90);
                var localUpdaterPath = Path.Combine(TargetUpdateFolder, UpdateConstants.DownloadUpdater);
                SavePackage(_updateInformations.UpdaterPackageToken, localUpdaterPath);
                Unpack(localUpdaterPath, TargetUpdateFolder, updateProgress);

                updateProgress.Invoke(UpdateSteps.Download, 95);
                // The first executable found in the update folder is taken as the updater; the
                // result is null when none exists.
                var newUpdaterExe = Directory.GetFiles(TargetUpdateFolder, FileConstants.SearchPatterns.AnyExe).FirstOrDefault();
                // Both versions come from the service reply, not from the local assembly.
                TstUpdaterInfosExtensions.Create(true, newUpdaterExe, TargetUpdateFolder, UpdateSystem,
                    _updateInformations.Version, _updateInformations.NewVersion);
            }
            catch (Exception ex)
            {
                // Any failure removes the whole update folder so partial content is never left
                // behind.
                Logger.Error(new UpdateException($"Load update content failed. Look at inner exception: {ex}", ex), this);
                DeleteDownloadedFiles();
            }
        }

        /// <summary>
        /// Get update history
        /// </summary>
        protected internal override AppHistory GetHistory(string appName)
        {
            if (string.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException(nameof(appName));
            }

            // A GET with appName and language as query values; the result stays null when the
            // request yields no data.
            var checkUrl = _connectionService.GetTstCloudUrl("Api/Admin/Update/GetHistory");
            var requestSettings = new WebRequestSettings {Timeout = 10_000};
            var queries = new Dictionary<string, string>
            {
                { "appName", appName },
                { "language", _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName }
            };

            AppHistory appHistory = null;
            _connectionService.MakeGet(checkUrl, queries, requestSettings).Then<AppHistory>((response, data) => { appHistory = data; })
                .RunAsync().Wait();

            return appHistory;
        }
        /// <summary>
        /// Downloads one package by its token to targetPath, creating the parent folder first; only
        /// a null token is rejected, while an empty one is passed on.
        /// </summary>
        private void SavePackage(string packageToken, string targetPath)
        {
            if (packageToken == null)
            {
                throw new ArgumentNullException(nameof(packageToken));
            }

            if (String.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentNullException(nameof(targetPath));
            }

            string directoryName = System.IO.Path.GetDirectoryName(targetPath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            var downloadUrl = _connectionService.GetTstCloudUrl("Api/Admin/Update/GetPackage");
            var queries = new Dictionary<string, string> { { "token", packageToken } };

            // The response callback does nothing; success is judged only by whether the file
            // exists afterwards.
            _connectionService.MakeGet(downloadUrl, queries, null).DownloadFile(targetPath, response => { }).RunAsync().Wait();
            if (!System.IO.File.Exists(targetPath))
            {
                throw new Exception($"Downloading and local storage of the package failed.(Path:{targetPath})");
            }
        }

        #endregion
    }
}
