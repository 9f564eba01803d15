/*
 * Runs the update workflow against a provider, which the constructor picks by asking the cloud
 * service which update system to use. Checking, downloading and history lookups run on the thread
 * pool. Each step reports progress through UpdateProgress, and failures are reported as a Failed
 * event instead of being thrown. When there is no internet connection at construction, no provider
 * is set and every operation returns without effect.
 */
using Cyravex.Base.Services;
using Cyravex.Base.Web;
using Cyravex.Business;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Siemens.Update.Providers;
using Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public class UpdateService : IUpdateService
    {
        public UpdateService(ILogger logger, IConnectionService connectionService, IStatisticsService statisticsService)
        {
            _logger = logger;
            _connectionService = connectionService;
            _statisticsService = statisticsService;
            // Blocks the constructor until the update-system request finishes.
            GetUpdateSystem();
        }

        #region Events

        public event UpdateProgressEventHandler UpdateProgress;

        #endregion Events

        #region Public Methods

        /// <summary>
        /// Returns the offered update only when its version is higher than the installed one;
        /// otherwise it returns null. The finally block reports Available when a result is kept and
        /// Completed otherwise, including after a failure. For example, 2.1.0 against 2.0.5 keeps
        /// the result and reports Available.
        /// </summary>
        public async Task<UpdateInformation> CheckUpdateAsync()
        {
            return await Task.Run(() =>
            {
                UpdateInformation result = null;
                try
                {
                    UpdateProgress.Invoke(UpdateSteps.Check, 0, 0);
                    if (!_connectionService.CheckInternetConnection())
                        return null;
                    // The provider is passed the event delegate for its own progress reports.
                    result = _updateProvider?.Check(UpdateProgress);
                    if (result == null)
                        return null;

                    var newVersion = new System.Version(result.NewVersion);
                    var oldVersion = new System.Version(result.Version);

                    var data = new Dictionary<string, string>
                    {
                        {"OldVersion", result.Version}
                    };

                    // This call is not awaited. It runs whenever the provider returns a result
                    // with parseable versions, before the two versions are compared.
                    _statisticsService.RecordAsync(GlobalConstants.StatisticsEventIds.NewUpdateFound, data);

                    if (newVersion <= oldVersion)
                        result = null;

                    return result;
                }
                catch (Exception exception)
                {
                    // Cleared so that the finally block reports Completed.
                    result = null;
                    UpdateProgress.Invoke(exception);
                    return null;
                }
                finally
                {
                    UpdateProgress.Invoke((result == null ? UpdateSteps.Completed : UpdateSteps.Available), 100, 0);
                }
            });
        }

        public void DeleteDownloadedFiles()
        {
            _updateProvider?.DeleteDownloadedFiles();
        }

        /// <summary>
        /// The finally block reports Download at 100 in every case, so a Failed event is followed
        /// by that report.
        /// </summary>
        public async Task DownloadUpdateAsync()
        {
            await Task.Run(() =>
            {
                try
                {
                    UpdateProgress.Invoke(UpdateSteps.Download, 0, 0);
                    if (!_connectionService.CheckInternetConnection())
                        return;
                    if (_updateProvider == null)
                        return;
                    _updateProvider.Download(UpdateProgress);
                }
                catch (Exception exception)
                {
                    UpdateProgress.Invoke(exception);
                }
                finally
                {
                    UpdateProgress.Invoke(UpdateSteps.Download, 100, 0);
                }
            });
        }

        /// <summary>
        /// The provider's GetHistory runs on the thread pool; without a provider the result is
        /// null.
        /// </summary>
        public async Task<AppHistory> GetHistory(string appName)
        {
            if (_updateProvider == null)
                return null;

            return await Task.Run(() => _updateProvider.GetHistory(appName));
        }

        /// <summary>
        /// Runs synchronously. It reports Completed or Failed depending on the provider's Execute
        /// result, and reports an exception as Failed.
        /// </summary>
        public void TryStartUpdaterAndExit(params string[] restartArguments)
        {
            try
            {
                if (_updateProvider == null)
                    return;
                UpdateProgress.Invoke(UpdateSteps.Execute, 0, 0);
                var updaterStarted = _updateProvider.Execute(UpdateProgress, restartArguments);
                UpdateProgress.Invoke(updaterStarted ? UpdateSteps.Completed : UpdateSteps.Failed, 100, 0);
            }
            catch (Exception exception)
            {
                UpdateProgress.Invoke(exception);
            }
        }

        #endregion Public Methods

        #region Private Fields

        private readonly IConnectionService _connectionService;
        private readonly ILogger _logger;
        /// <summary>
        /// Assigned only during construction, by GetUpdateSystem and Result. Null means no
        /// connection was found at that time.
        /// </summary>
        private UpdateSystemProvider _updateProvider;
        private readonly IStatisticsService _statisticsService;

        #endregion Private Fields

        #region Private Methods

        private void GetUpdateSystem()
        {
            if (!_connectionService.CheckInternetConnection())
                return;

            // SpiceCad is the default and is replaced only when Result runs with "TSTCLOUD".
            _updateProvider = new SpiceCadUpdateSystemProvider();

            var systemTypeUrl = _connectionService.GetTstCloudUrl("Api/Admin/Update/GetUpdateSystem");
            var requestSettings = new WebRequestSettings { Timeout = 10000 };
            _connectionService.MakeGet(systemTypeUrl, null, requestSettings).Then<string>(Result).RunAsync().Wait();
        }

        /// <summary>
        /// Maps the service's answer to a provider. Any other answer is logged as a warning and
        /// thrown as ArgumentOutOfRangeException.
        /// </summary>
        private void Result(HttpWebResponse response, string data)
        {
            switch (data)
            {
                case "TSTCLOUD":
                    _updateProvider = new TstCloudUpdateSystemProvider();
                    break;
                case "SPICECAD":
                    _updateProvider = new SpiceCadUpdateSystemProvider();
                    break;
                default:
                    var exception = new ArgumentOutOfRangeException("data", data, $"Invalied value of update system (VALUE: {data})");
                    _logger.Warning(exception, this);
                    throw exception;
            }
        }

        #endregion Private Methods
    }
}
