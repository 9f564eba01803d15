/*
 * Base for the update sources: it holds the shared update folder and services and performs the
 * final step of launching the external updater. The constructor stores the UpdateSystem name,
 * resolves the logger, text, zip, settings and statistics services from the service locator, and
 * creates the Updates folder under the entry assembly folder. Subclasses implement Check, Download
 * and GetHistory and use Unpack and DeleteDownloadedFiles. Execute later reads the TstUpdaterInfos
 * JSON file in that folder. It either starts the updater or, when the updater has already run,
 * records a failure statistic and clears the folder.
 */
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using static Cyravex.Business.GlobalConstants;
using Cyravex.IO;
using Cyravex.IO.Zip;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
namespace Cyravex.SelectionTool.Platform.Siemens.Update.Providers
{
    /// <summary>
    /// Provides a abstract update system provider for different update sources.
    /// </summary>
    internal abstract class UpdateSystemProvider
    {
        #region Fields (6)

        internal IAppSettings AppSettings;
        internal ILogger Logger;
        /// <summary>
        /// Set once by Init to the Updates folder below the entry assembly folder; all downloads
        /// and unpacking go there.
        /// </summary>
        internal string TargetUpdateFolder;

        private readonly ITextProvider<string> _textProvider;
        private readonly IZipService _zipService;
        private readonly IStatisticsService _statisticsService;

        #endregion

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSystemProvider" /> class.
        /// </summary>
        protected UpdateSystemProvider(string updateSystem)
        {
            if (String.IsNullOrEmpty(updateSystem))
            {
                throw new ArgumentNullException(nameof(updateSystem));
            }
            UpdateSystem = updateSystem;
            var serviceLocator = ServiceLocator.Current;
            Logger = serviceLocator.GetInstance<ILogger>();
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            _zipService = serviceLocator.GetInstance<IZipService>();
            AppSettings = serviceLocator.GetInstance<IAppSettings>();
            _statisticsService = serviceLocator.GetInstance<IStatisticsService>();
            // Init runs inside the base constructor, so the update folder exists before a derived
            // constructor body runs.
            Init();
        }

        #endregion

        #region Properties (1)

        /// <summary>
        /// Gets the update system.
        /// </summary>
        /// <value>The update system.</value>
        protected string UpdateSystem { get; }

        #endregion

        #region Methods (8)

        // Public Methods (1) 

        /// <summary>
        /// Deletes the downloaded files.
        /// </summary>
        public void DeleteDownloadedFiles()
        {
            try
            {
                if (Directory.Exists(TargetUpdateFolder))
                {
                    // The delete is recursive, and errors are only logged, so callers inside their
                    // own catch blocks are not interrupted.
                    Directory.Delete(TargetUpdateFolder, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(new UpdateException("Removing potentially corrupt update files failed.", ex), this);
            }
        }

        // Protected Internal Methods (5) 

        /// <summary>
        /// Executes the updater
        /// </summary>
        protected internal virtual bool Execute(UpdateProgressEventHandler updateProgress, params string[] startupEventArgs)
        {
            // Without the info file there is nothing staged, and false is returned without
            // clearing the folder.
            var localInfosFileName = Path.Combine(TargetUpdateFolder, "TstUpdaterInfos");
            if (!System.IO.File.Exists(localInfosFileName))
            {
                return false;
            }

            try
            {
                TstUpdaterInfos updaterInfos = UpdateHelper.ReadJsonFileData<TstUpdaterInfos>(localInfosFileName);
                if (updaterInfos != null)
                {
                    // When the updater has not run yet, it is started with each startup argument
                    // wrapped in quotes, for example a and b become "a" and "b"; a successful
                    // start returns true.
                    if (!updaterInfos.UpdaterWasPerformed)
                    {
                        updaterInfos.TstArguments = startupEventArgs?.Select(arg => $"\"{arg}\"").ToArray();
                        return StartTstUpdater(updaterInfos);
                    }
                
                    // When the updater has already run, an UpdateFailed statistic is recorded with
                    // both versions and the stored exception message.
                    Dictionary<string, string> data = new Dictionary<string, string>()
                    {
                        {"OldVersion", updaterInfos.OldVersion},
                        {"NewVersion", updaterInfos.NewVersion},
                        {"Message", updaterInfos.UpdaterException}
                    };
                    _statisticsService.RecordAsync(StatisticsEventIds.UpdateFailed, data);
                    if (updaterInfos.LicenseConfirmationRequired)
                    {
                        // The license must be confirmed again after this update.
                        AppSettings.LicenseConsidered = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(new UpdateException($"Execute update failed. Look at inner excption: {ex}", ex), this);
            }

            // This is reached whenever the updater was not started: the folder is cleared and each
            // reported progress value is multiplied by 100 under base 90 of the Execute step.
            DirectoryHelper.DeleteAll(TargetUpdateFolder, progress => updateProgress.Invoke(UpdateSteps.Execute, 90, progress * 100));
            return false;
        }
        private void Init()
        {
            var entryAssemblyFolder = AssemblyHelper.GetEntryAssemblyFolder();
            TargetUpdateFolder = Path.Combine(entryAssemblyFolder, "Updates");
            if (!Directory.Exists(TargetUpdateFolder))
            {
                Directory.CreateDirectory(TargetUpdateFolder);
            }
        }

        /// <summary>
        /// Validates the updater path, escapes it and the argument string built by
        /// PrepareForUpdater, starts the process and records UpdateCalled. Any failure is logged
        /// and rethrown as an UpdateException, which the catch in Execute logs again.
        /// </summary>
        internal bool StartTstUpdater(TstUpdaterInfos updaterInfos)
        {
            if (updaterInfos == null)
            {
                throw new ArgumentNullException(nameof(updaterInfos));
            }

            try
            {
                string updaterExePath = updaterInfos.UpdaterExePath;
                if (String.IsNullOrEmpty(updaterExePath))
                {
                    throw new Exception("Path of updater is not set.");
                }
                if (!System.IO.File.Exists(updaterExePath))
                {
                    throw new FileNotFoundException($"Updater with name '{updaterExePath}' exe not found", updaterExePath);
                }
                updaterExePath = UpdateHelper.EscapePath(updaterExePath);

                var updaterArgument = TstUpdaterInfosExtensions.PrepareForUpdater(updaterInfos, TargetUpdateFolder, _textProvider);
                updaterArgument = UpdateHelper.EscapePath(updaterArgument);
                Process.Start(updaterExePath, updaterArgument);
                Dictionary<string, string> data = new Dictionary<string, string> { { "OldVersion", updaterInfos.OldVersion }, { "NewVersion", updaterInfos.NewVersion } };
                _statisticsService.RecordAsync(StatisticsEventIds.UpdateCalled, data);
                return true;
            }
            catch (Exception ex)
            {
                var updateException = new UpdateException($"TIA Selection Tool Updater could not start. " +
                    $"Look at inner exception: {ex}", ex);
                Logger.Error(updateException, this);
                throw updateException;
            }
        }
        /// <summary>
        /// Check for updates
        /// </summary>
        protected internal abstract UpdateInformation Check(UpdateProgressEventHandler updateProgress);

        /// <summary>
        /// Download updates
        /// </summary>
        protected internal abstract void Download(UpdateProgressEventHandler updateProgress);

        /// <summary>
        /// Get update history
        /// </summary>
        protected internal abstract AppHistory GetHistory(string appName);

        /// <summary>
        /// Unpacks the update.
        /// </summary>
        protected void Unpack(string source, string targetFolder, UpdateProgressEventHandler unpackProgress)
        {
            if (String.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (String.IsNullOrEmpty(targetFolder))
            {
                throw new ArgumentNullException(nameof(targetFolder));
            }

            // Progress is the share of entries unpacked, for example 3 of 12 gives 25 under base
            // 90 of the Download step.
            ZipProperties properties = new ZipProperties(source, targetFolder)
            {
                ProgressUnpack = (currentCount, sumCount) =>
                {
                    unpackProgress.Invoke(UpdateSteps.Download, 90, currentCount / (double)sumCount * 100);
                }
            };
            _zipService.UnpackArchive(properties);
            // The archive is deleted after extraction, so only the unpacked files remain in the
            // target folder.
            System.IO.File.Delete(source);
        }

        #endregion
    }
}
