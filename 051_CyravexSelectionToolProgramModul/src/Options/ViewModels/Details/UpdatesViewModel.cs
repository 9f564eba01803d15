using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Windows.Prism;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Program.Modules.Options.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    #region Class
    /// <summary>
    /// Update page: manual check and download, restart into the updater, and release history.
    /// </summary>
    internal class UpdatesViewModel : OptionsTabItemViewModel
    {
        #region Constructors

        public UpdatesViewModel(string header, IUpdateProgressState progressState) : base(header)
        {
            // Assigned after the base constructor has already called DefineServices, so no update
            // event should read it before this line.
            _progressState = progressState;
        }

        #endregion

        //--------------------------------------------------------
        #region Properties

        /// <summary>
        /// History Items
        /// </summary>
        public ObservableCollection<HistoryItemViewModel> HistoryItems { get; } = new ObservableCollection<HistoryItemViewModel>();

        /// <summary>
        /// Gets the check for updates command.
        /// </summary>
        public DelegateCommand CheckForUpdatesCommand
        {
            get
            {
                return _checkForUpdatesCommand
                       ?? (_checkForUpdatesCommand = new DelegateCommand(OnCheckForUpdatesCommandExecute, OnCheckForUpdatesCommandCanExecute));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable update check].
        /// </summary>
        public bool DisableUpdateCheck
        {
            // The inverse of AutoUpdate, saved immediately, unlike the General page, which only
            // changes the settings object.
            get { return !_appSettings.AutoUpdate; }
            set
            {
                var autoUpdateValue = !value;
                if (_appSettings.AutoUpdate == autoUpdateValue)
                    return;

                _appSettings.AutoUpdate = autoUpdateValue;
                _appSettings.Save();
                RaisePropertyChanged(() => DisableUpdateCheck);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance has release history.
        /// </summary>
        public bool HasReleaseHistory => HistoryItems.Any(it => it.HasBugfixes || it.HasFeatures);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is already latest version.
        /// </summary>
        public bool IsAlreadyLatestVersion
        {
            get { return _isAlreadyLatestVersion; }
            set
            {
                if (_isAlreadyLatestVersion == value)
                    return;

                _isAlreadyLatestVersion = value;
                RaisePropertyChanged(() => IsAlreadyLatestVersion);

                // Available and latest are mutually exclusive; the field is written directly so
                // the two setters do not call each other.
                if (_isAlreadyLatestVersion)
                {
                    _isUpdateAvailable = false;
                    RaisePropertyChanged(nameof(IsUpdateAvailable));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is update available.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get { return _isUpdateAvailable; }
            set
            {
                if (_isUpdateAvailable == value)
                    return;

                _isUpdateAvailable = value;
                RaisePropertyChanged(() => IsUpdateAvailable);

                if (_isUpdateAvailable)
                {
                    _isAlreadyLatestVersion = false;
                    RaisePropertyChanged(nameof(IsAlreadyLatestVersion));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is update check running.
        /// </summary>
        public bool IsUpdateCheckRunning
        {
            get { return _isUpdateCheckRunning; }
            set
            {
                if (_isUpdateCheckRunning == value)
                    return;

                _isUpdateCheckRunning = value;
                RaisePropertyChanged(() => IsUpdateCheckRunning);

                // Keeps the check button disabled while a check is running.
                CheckForUpdatesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the restart command.
        /// </summary>
        public ICommand RestartCommand
        {
            get { return _restartCommand ?? (_restartCommand = new DelegateCommand(OnRestartCommandExecute)); }
        }

        #endregion

        //--------------------------------------------------------
        #region Methods

        protected override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
                return;

            _updateService = serviceLocator.GetInstance<IUpdateService>();
            // Subscribed here and removed in Reset, so the page follows progress raised by other
            // parts of the app.
            _updateService.UpdateProgress += OnUpdateProgress;
            _appSettings = serviceLocator.GetInstance<IAppSettings>();

            // The history is fetched off the UI thread. The results are added on the captured UI
            // context, because HistoryItems is bound to the view.
            Task.Run(() => DownloadReleaseHistory()).ContinueWith(t =>
            {
                HistoryItems.Clear();
                foreach (var historyItemViewModel in t.Result)
                {
                    HistoryItems.Add(historyItemViewModel);
                }
                RaisePropertyChanged(nameof(HasReleaseHistory));
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Downloads the release history.
        /// </summary>
        private async Task<List<HistoryItemViewModel>> DownloadReleaseHistory()
        {
            var result = new List<HistoryItemViewModel>();

            // An unknown application or an empty response yields an empty list, so
            // HasReleaseHistory becomes false.
            var appHistory = await _updateService.GetHistory(AppSettings.ApplicationTitle);
            if (appHistory?.History == null)
                return result;

            // Newest release first.
            result.AddRange(appHistory.History
                .OrderByDescending(h => h.LiveRelease)
                .Select(item => new HistoryItemViewModel(item, LocaleAppComponent)));

            return result;
        }

        /// <summary>
        /// Defines whether a forced update check can be executed.
        /// </summary>
        private bool OnCheckForUpdatesCommandCanExecute()
        {
            return !IsUpdateCheckRunning;
        }

        /// <summary>
        /// Performs a forced update check.
        /// </summary>
        private async void OnCheckForUpdatesCommandExecute()
        {
            if (IsUpdateCheckRunning)
                return;

            // Clears both flags so the view shows neither outcome while the check runs.
            IsAlreadyLatestVersion = false;
            IsUpdateAvailable = false;

            try
            {
                UpdateInformation updateInformation = await _updateService.CheckUpdateAsync();
                // A null result, or equal current and new versions, means nothing to install.
                if (updateInformation == null || updateInformation.Version == updateInformation.NewVersion)
                {
                    IsAlreadyLatestVersion = true;
                    return;
                }

                // The update is reported as available only once the download has finished.
                await _updateService.DownloadUpdateAsync();
                IsUpdateAvailable = true;
            }
            catch (Exception)
            {
                // A failed check or download leaves both flags cleared.
            }
            finally
            {
                IsUpdateCheckRunning = false;
            }
        }

        /// <summary>
        /// Executes the restart command.
        /// </summary>
        private void OnRestartCommandExecute()
        {
            // Shuts the app down when the updater reports the shutdown step, so the updater can
            // replace files.
            UpdateProgressEventHandler action =
                args =>
                {
                    if (UpdateSteps.ApplicationShutdown == args.CurrentUpdateStep)
                        Application.Current.Shutdown(0);
                };

            _updateService.UpdateProgress += action;
            _updateService.TryStartUpdaterAndExit();
            // Removed right after, so a later restart attempt does not install a second shutdown
            // handler.
            _updateService.UpdateProgress -= action;
        }

        /// <summary>
        /// Determines whether this of the update page can be opened.
        /// Note: This is required because the update page will not be
        /// opened when the option-dlg should be opened on app startup.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnUpdateProgress(ProgressEventArgs args)
        {
            ReadUpdateProgressStatus();
        }

        /// <summary>
        /// Reads the update step-id and determines the text to be shown.
        /// </summary>
        private void ReadUpdateProgressStatus()
        {
            // The shared progress state is the source of truth; it also covers checks started
            // outside this page.
            IsUpdateCheckRunning = _progressState.IsUpdateCheckRunning;

            switch (_progressState.LastCompletedStep)
            {
                case UpdateSteps.UpdateCheck:
                    // Latest version only if the check was the last completed step and no later
                    // step has begun.
                    IsAlreadyLatestVersion = _progressState.CurrentStep == UpdateSteps.UpdateCheck;
                    break;

                case UpdateSteps.UpdateDownloaded:
                    IsUpdateAvailable = true;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the informations on the update page.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Brings the flags in line with progress made while the page was hidden.
            ReadUpdateProgressStatus();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            // Null when no service locator was available, because DefineServices then left the
            // field unset.
            if (_updateService != null)
            {
                _updateService.UpdateProgress -= OnUpdateProgress;
            }

            base.Reset();
        }

        #endregion

        #region Fields

        /// <summary>
        /// App-Settings.
        /// </summary>
        private IAppSettings _appSettings;

        /// <summary>
        /// Command fired to check for SI updates.
        /// </summary>
        private DelegateCommand _checkForUpdatesCommand;

        /// <summary>
        /// Update progress state, is set when the tool has been restarted to install an update.
        /// </summary>
        private readonly IUpdateProgressState _progressState;

        /// <summary>
        /// <see cref="IsAlreadyLatestVersion"/>
        /// </summary>
        private bool _isAlreadyLatestVersion;

        /// <summary>
        /// <see cref="IsUpdateAvailable"/>
        /// </summary>
        private bool _isUpdateAvailable;

        /// <summary>
        /// <see cref="IsUpdateCheckRunning"/>
        /// </summary>
        private bool _isUpdateCheckRunning;

        /// <summary>
        /// Command fired to restart the tool after an update has been done.
        /// </summary>
        private DelegateCommand _restartCommand;

        /// <summary>
        /// Update-Service.
        /// </summary>
        private IUpdateService _updateService;

        #endregion
    }

    #endregion
}
