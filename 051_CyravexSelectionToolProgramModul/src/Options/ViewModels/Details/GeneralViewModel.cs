/*
 * Backs the general settings page of the options dialog. Most selection properties read and write
 * AppSettings directly, mapping each bound string onto a fixed set of keys and falling back to a
 * default for anything unknown; the culture selection goes through LocaleAppComponent instead. The
 * constructor relies on the base constructor having called DefineServices, which fills the
 * inherited services and the popup service, before it builds four commands and fills Cultures. The
 * commands create a desktop shortcut, open the application or log folder in Explorer, and reset
 * the settings after a yes/no confirmation, logging exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Program.Modules.Options.Core;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    #region Class

    internal class GeneralViewModel : OptionsTabItemViewModel
    {
        #region Fields

        /// <summary>
        /// These are text keys, not display text: both are resolved through TextProvider when the
        /// reset confirmation is shown.
        /// </summary>
        private const string ResetSettingsTitle = "Settings.General.AppSettings.ResetDialog.Title";
        private const string ResetSettingsText = "Settings.General.ResetAppSettings.Dialog.Info";

        /// <summary>
        /// cultures
        /// </summary>
        private IList<CultureInfoViewModel> _cultures;

        /// <summary>
        /// Resolved in DefineServices during base construction; it stays null if no service locator
        /// exists, and OnResetTiaSettingsCommandExecute uses it without a check.
        /// </summary>
        private IPopupService _popupService;

        /// <summary>
        /// username of the proxy
        /// </summary>
        private string _proxyUsername;
        /// <summary>
        /// password of the proxy
        /// </summary>
        private string _proxyPassword;
        /// <summary>
        /// port of the proxy
        /// </summary>
        private string _proxyPort;
        /// <summary>
        /// url of the proxy
        /// </summary>
        private string _proxyUrl;

        #endregion

        #region Constructors

        /// <summary>
        /// By now the base constructor has run DefineServices, so LocaleAppComponent is available
        /// for listing the supported cultures, each wrapped in a CultureInfoViewModel.
        /// </summary>
        public GeneralViewModel(string header) : base(header)
        {
            CreateCommands();
            Cultures.AddRange(LocaleAppComponent.SupportedCultures.Select(culture => new CultureInfoViewModel(culture)).ToList());
        }

        #endregion
        //--------------------------------------------------------

        #region Properties

        /// <summary>
        /// ApplicationFilePath
        /// </summary>
        public string ApplicationFilePath
        {
            // Evaluated on every read; OnOpenApplicationPathCommandExecute takes the directory
            // part of this path.
            get { return AssemblyHelper.GetEntryAssembly().Location; }
        }

        /// <summary>
        /// AppStartViews
        /// </summary>
        public IEnumerable<string> AppStartViews
        {
            get
            {
                // These three keys are also the exact cases accepted by the SelectedAppStartView
                // setter; a value listed here but missing there would be stored as
                // Settings.View.Portal.
                yield return "Settings.View.Last";
                yield return "Settings.View.Portal";
                yield return "Settings.View.Project";
            }
        }

        /// <summary>
        /// AutomaticUpdateOptions
        /// </summary>
        public IEnumerable<string> AutomaticUpdateOptions
        {
            get
            {
                // These are "True" and "False", the same strings SelectedAutomaticUpdateOption
                // produces and compares against.
                yield return bool.TrueString;
                yield return bool.FalseString;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the update can be used for the current catalog mode.
        /// </summary>
        public bool CanUseUpdate => CommercialService.GetCatalogMode() != "CA01";

        /// <summary>
        /// CreateApplicationShortCutCommand
        /// </summary>
        public DelegateCommand CreateApplicationShortCutCommand { get; set; }

        /// <summary>
        /// Cultures
        /// </summary>
        public IList<CultureInfoViewModel> Cultures
        {
            // Created lazily as an ObservableCollection so that a bound view is notified of the
            // cultures the constructor adds.
            get { return _cultures ?? (_cultures = new ObservableCollection<CultureInfoViewModel>()); }
        }
        /// <summary>
        /// DefaultEditorUser
        /// </summary>
        public string DefaultEditorUser
        {
            get { return AppSettings.DefaultEditorUser; }
            set
            {
                // No equality check: every assignment writes through to AppSettings and raises a
                // change notification.
                AppSettings.DefaultEditorUser = value;
                RaisePropertyChanged(() => DefaultEditorUser);
            }
        }

        /// <summary>
        /// DefaultSaveLocations
        /// </summary>
        public IEnumerable<string> DefaultSaveLocations
        {
            get
            {
                // Must match the cases in the SelectedSaveLocations setter, whose default maps
                // anything else to FileTypes_Cloud.
                yield return "FileTypes_Cloud";
                yield return "FileTypes_Local";
                yield return "FileTypes_Recent";
            }
        }

        /// <summary>
        /// Gets the shortened application file path for display.
        /// </summary>
        public string DispalyApplicationFilePath => OptionsHelper.GetShortPath(AssemblyHelper.GetEntryAssembly().Location, 60);
        /// <summary>
        /// Builds the same path as LogFilePath and passes it to OptionsHelper.GetShortPath with 60,
        /// as DispalyApplicationFilePath does for the executable path.
        /// </summary>
        public string DisplayLogFilePath => OptionsHelper.GetShortPath(AssemblyHelper.GetEntryAssemblyFolder() + "\\Logging\\LogFile.log", 60);

        /// <summary>
        /// Gets the path to the content of the diagnostic logging file.
        /// </summary>
        public string LogFilePath => $"{AssemblyHelper.GetEntryAssemblyFolder()}\\Logging\\LogFile.log";

        /// <summary>
        /// OpenApplicationPathCommand
        /// </summary>
        public DelegateCommand OpenApplicationPathCommand { get; set; }
        /// <summary>
        /// OpenLogFilePathCommand
        /// </summary>
        public DelegateCommand OpenLogFilePathCommand { get; set; }

        /// <summary>
        /// PriceSources
        /// </summary>
        public IEnumerable<string> PriceSources
        {
            get
            {
                // Must match the cases in the SelectedPriceSource setter, which stores anything
                // else as Settings.PriceSource.List.
                yield return "Settings.PriceSource.List";
                yield return "Settings.PriceSource.User";
            }
        }

        /// <summary>
        /// Gets or sets the textbox input of the proxy password.
        /// </summary>
        public string ProxyPassword
        {
            get { return _proxyPassword; }
            set
            {
                // Held in this view model's field only; setting it raises PropertyChanged without
                // touching AppSettings.
                _proxyPassword = value;
                RaisePropertyChanged(() => ProxyPassword);
            }
        }

        /// <summary>
        /// Gets or sets the textbox input of the proxy port.
        /// </summary>
        public string ProxyPort
        {
            get { return _proxyPort; }
            set
            {
                _proxyPort = value;
                RaisePropertyChanged(() => ProxyPort);
            }
        }

        /// <summary>
        /// Gets or sets the textbox input of the proxy url.
        /// </summary>
        public string ProxyUrl
        {
            get { return _proxyUrl; }
            set
            {
                _proxyUrl = value;
                RaisePropertyChanged(() => ProxyUrl);
            }
        }

        /// <summary>
        /// Gets or sets the textbox input of the proxy username.
        /// </summary>
        public string ProxyUsername
        {
            get { return _proxyUsername; }
            set
            {
                _proxyUsername = value;
                RaisePropertyChanged(() => ProxyUsername);
            }
        }

        /// <summary>
        /// ResetTiaSettingsCommand
        /// </summary>
        public DelegateCommand ResetTiaSettingsCommand
        {
            get; set;
        }

        /// <summary>
        /// SelectedAppStartView
        /// </summary>
        public string SelectedAppStartView
        {
            get { return AppSettings.StartView; }
            set
            {
                // An unchanged value returns early without raising PropertyChanged.
                if (AppSettings.StartView.Equals(value))
                    return;

                // The switch normalizes input: a listed key is stored as is, while any other
                // string, or null, falls to the default; for example, setting
                // "Settings.View.Unknown" stores Settings.View.Portal.
                switch (value)
                {
                    case "Settings.View.Portal":
                        AppSettings.StartView = "Settings.View.Portal";
                        break;
                    case "Settings.View.Project":
                        AppSettings.StartView = "Settings.View.Project";
                        break;
                    case "Settings.View.Last":
                        AppSettings.StartView = "Settings.View.Last";
                        break;
                    default:
                        AppSettings.StartView = "Settings.View.Portal";
                        break;
                }

                // Raised after any actual change, including a fallback, so the bound view re-reads
                // the stored key; for an unknown input the view then shows Settings.View.Portal.
                RaisePropertyChanged(() => SelectedAppStartView);
            }
        }

        /// <summary>
        /// SelectedAutomaticUpdateOption
        /// </summary>
        public string SelectedAutomaticUpdateOption
        {
            // Maps the stored boolean onto the same strings that AutomaticUpdateOptions lists.
            get { return AppSettings.AutoUpdate ? bool.TrueString : bool.FalseString; }
            set
            {
                // string.Equals is ordinal and case-sensitive, so only exactly "True" enables auto
                // update; "true" or "False" both store false.
                AppSettings.AutoUpdate = value.Equals(bool.TrueString);

                RaisePropertyChanged(() => SelectedAutomaticUpdateOption);
            }
        }

        /// <summary>
        /// SelectedCulture
        /// </summary>
        public CultureInfoViewModel SelectedCulture
        {
            get
            {
                // Matching uses the two-letter language code, not the full culture name: with a
                // current culture of de-AT, the first supported culture whose language is de is
                // selected, and null is returned when no supported culture shares the language.
                var neutralCultureName = LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName;
                return Cultures.FirstOrDefault(culture => culture.Culture.TwoLetterISOLanguageName == neutralCultureName);
            }
            set
            {
                // A null selection is ignored, leaving the culture unchanged and raising no
                // notification.
                if (value == null)
                    return;

                // The base class subscribes to LocaleAppComponent.CultureChanged and re-reads its
                // LocalizedHeader from TextProvider when that event fires.
                LocaleAppComponent.CurrentCulture = value.Culture;

                RaisePropertyChanged(() => SelectedCulture);
            }
        }
        /// <summary>
        /// SelectedPriceSource
        /// </summary>
        public string SelectedPriceSource
        {
            get { return AppSettings.PriceSource; }
            set
            {
                // Same early return as the other selection setters: assigning the stored key again
                // changes nothing and raises no notification.
                if (AppSettings.PriceSource.Equals(value))
                    return;

                switch (value)
                {
                    case "Settings.PriceSource.List":
                        AppSettings.PriceSource = "Settings.PriceSource.List";
                        break;
                    case "Settings.PriceSource.User":
                        AppSettings.PriceSource = "Settings.PriceSource.User";
                        break;
                    // Any key other than the two listed, or null, is stored as
                    // Settings.PriceSource.List.
                    default:
                        AppSettings.PriceSource = "Settings.PriceSource.List";
                        break;
                }

                RaisePropertyChanged(() => SelectedPriceSource);
            }
        }


        /// <summary>
        /// SelectedSaveLocations
        /// </summary>
        public string SelectedSaveLocations
        {
            get { return AppSettings.DefaultSaveLocation; }
            set
            {
                if (AppSettings.DefaultSaveLocation.Equals(value))
                    return;

                switch (value)
                {
                    case "FileTypes_Cloud":
                        AppSettings.DefaultSaveLocation = "FileTypes_Cloud";
                        break;
                    case "FileTypes_Local":
                        AppSettings.DefaultSaveLocation = "FileTypes_Local";
                        break;
                    case "FileTypes_Recent":
                        AppSettings.DefaultSaveLocation = "FileTypes_Recent";
                        break;
                    default:
                        // Unknown keys and null fall back to FileTypes_Cloud, the first entry of
                        // DefaultSaveLocations.
                        AppSettings.DefaultSaveLocation = "FileTypes_Cloud";
                        break;
                }

                RaisePropertyChanged(() => SelectedSaveLocations);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates the commands.
        /// </summary>
        private void CreateCommands()
        {
            // Each command pairs its execute handler with a can-execute handler that returns true,
            // so all four are always enabled.
            CreateApplicationShortCutCommand = new DelegateCommand(OnCreateApplicationShortCutCommandExecute, OnCreateApplicationShortCutCommandCanExecute);
            ResetTiaSettingsCommand = new DelegateCommand(OnResetTiaSettingsCommandExecute, OnResetTiaSettingsCommandCanExecute);
            OpenApplicationPathCommand = new DelegateCommand(OnOpenApplicationPathCommandExecute, OnOpenApplicationPathCommandCanExecute);
            OpenLogFilePathCommand = new DelegateCommand(OnOpenLogFilePathCommandExecute, OnOpenLogFilePathCommandCanExecute);
        }

        protected override void DefineServices()
        {
            // The base populates the shared services first; this override is invoked from the base
            // constructor, before any statement in this class's constructor body.
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
                return;

            _popupService = serviceLocator.GetInstance<IPopupService>();
        }

        public bool OnCreateApplicationShortCutCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Executes the create application desktop shortcut command.
        /// </summary>
        private void OnCreateApplicationShortCutCommandExecute()
        {
            var entryAssembly = AssemblyHelper.GetEntryAssembly();

            try
            {
                // Uses the entry assembly's title as the shortcut name and its location as the
                // target; the third argument is passed as null.
                ShortcutService.CreateShortcutOnDesktop(entryAssembly.GetAssemblyTitle(), entryAssembly.Location, null);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed shortcut creation gives no
                // feedback beyond the log.
                Logger.Error(ex, this);
            }
        }

        /// <summary>
        /// Checks whether the open application path command can be executed.
        /// </summary>
        private static bool OnOpenApplicationPathCommandCanExecute()
        {
            return true;
        }
        /// <summary>
        /// Opens the folder of the application file path in the explorer.
        /// </summary>
        public void OnOpenApplicationPathCommandExecute()
        {
            // Path.GetDirectoryName strips the file name, so the executable's folder is opened
            // rather than the file.
            var directory = Path.GetDirectoryName(ApplicationFilePath);
            OpenPath(directory);
        }

        /// <summary>
        /// Checks whether the open log file path command can be executed.
        /// </summary>
        private static bool OnOpenLogFilePathCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens the folder of the diagnostic logging file in the explorer.
        /// </summary>
        private void OnOpenLogFilePathCommandExecute()
        {
            // For an entry folder C:\App, LogFilePath is C:\App\Logging\LogFile.log and the folder
            // opened is C:\App\Logging.
            var directory = Path.GetDirectoryName(LogFilePath);
            OpenPath(directory);
        }

        /// <summary>
        /// Reset TIA settings command can execute.
        /// </summary>
        private static bool OnResetTiaSettingsCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Executes the reset TIA settings command.
        /// </summary>
        private void OnResetTiaSettingsCommandExecute()
        {
            // The dialog title and text come from the two text-key constants; only a Yes result
            // resets, and any other close state leaves the settings as they are.
            var result = _popupService.ShowMessage(TextProvider.GetText(ResetSettingsTitle), TextProvider.GetText(ResetSettingsText), PopupButtons.YesNo, PopupIcon.Question);
            if (result.ResultState == PopupCloseStates.Yes)
            {
                AppSettings.ResetDefaultSettings();
            }
        }

        /// <summary>
        /// Opens the given path in explorer.
        /// </summary>
        /// <param name="path">The path.</param>
        private void OpenPath(string path)
        {
            // Path.GetDirectoryName returns null for a root path such as C:\, so null or empty
            // input ends here without starting Explorer.
            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                // Starts explorer.exe with the folder as its argument; any exception from
                // Process.Start is wrapped with a short message and logged, not rethrown.
                Process.Start("explorer.exe", path);
            }
            catch (Exception ex)
            {
                Logger.Error(new Exception("file path could not open.", ex), this);
            }
        }
        #endregion
    }

    #endregion
}
