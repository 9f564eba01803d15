/*
 * Supplies the main menu with recent project paths, the close-entry text, migration wizard
 * commands with headers naming the selected project or device, the visibility of the DC 24 V
 * configurator, and a lazily created share-project presenter. The constructor resolves its
 * services, fills the recent files, hooks the settings events, creates the commands, subscribes to
 * device and project selection states, and then initialises the migration state. InitMigration
 * must come after CreateCommands, because it raises CanExecuteChanged on the commands. The
 * selection callbacks update the current project or device, rebuild the header text and re-query
 * command enablement. Dispose unsubscribes from everything and drops the commands.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using System.ComponentModel;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.IO;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Base.Settings;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Program.MainMenuBar.ViewModel
{
    /// <summary>
    /// MenuBarViewModel.
    /// </summary>
    public class MenuBarViewModel : ViewModelBase
    {
        #region Private constants
        /// <summary>
        /// Text keys used as format strings, with the escaped project or device name as argument
        /// {0}.
        /// </summary>
        private const string MigrateProjectBaseText = "MB.PM.MigrateProject";
        private const string MigrateDeviceBaseText = "MB.PM.MigrateDevice";
        #endregion

        #region Private fields

        private readonly ISiemensIndustryConfigurationAppComponent _industryConfiguration;
        private readonly ObservableCollection<string> _recentFiles;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly ITextAppComponent _textAppComponent;
        private IAppSettings _appSettings;
        /// <summary>
        /// The device and project the migrate commands act on. A project selection clears the
        /// device.
        /// </summary>
        private Device _currentDevice;
        private Identifiable _currentProject;
        private string _migrateDeviceHeaderText;
        private string _migrateProjectHeaderText;
        private IShareProjectPresenter _shareProjectPresenter;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuBarViewModel"/> class.
        /// </summary>
        public MenuBarViewModel()
        {
            _industryConfiguration = ServiceLocator.Current.GetInstance<ISiemensIndustryConfigurationAppComponent>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
            _recentFiles = new ObservableCollection<string>();
            _appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
            // The collection starts empty here, so filling it needs no Clear.
            SetRecentProjects(_recentFiles);

            // Settings property changes are re-raised under the same names. Recent-file changes
            // rebuild RecentFiles.
            _appSettings.PropertyChanged += OnPropertyChanged;
            _appSettings.RecentFilesChanged += OnRecentFilesChanged;

            CreateCommands();

            RegisterEvents();
            InitMigration();
        }
        #endregion

        #region Properties
        public string ApplicationCloseText
        {
            get
            {
                // The prefixed text is used only when the industry configuration is both active
                // and has values. It then needs a caller attribute keyed "name", because First
                // throws when no entry matches. Example: a "name" value of "X" gives the
                // PreApplicationClose text + " X".
                if (_industryConfiguration.IsActive && _industryConfiguration.HasValues)
                {
                    var company = _industryConfiguration.CallerAttributes.First(kvp => kvp.Key == "name");
                    return _textAppComponent.GetText("MB.PM.PreApplicationClose") +
                           ' ' + company.Value;
                }

                return _textAppComponent.GetText("MB.PM.ApplicationClose");
            }
        }

        /// <summary>
        /// Gets a value indicating if the current device is migratable.
        /// </summary>
        public bool IsDeviceMigratable
        {
            get
            {
                if (_currentDevice == null)
                {
                    return false;
                }

                // A new ShowMigrationWizardCommand is built for the current device, and its
                // CanExecute decides, so the migration rule stays in that command.
                return new ShowMigrationWizardCommand { Identifiable = _currentDevice }.CanExecute(null);
            }
        }

        /// <summary>
        /// Gets a value indicating if the current project is migratable.
        /// </summary>
        public bool IsProjectMigratable
        {
            get
            {
                if (_currentProject == null)
                {
                    return false;
                }

                // Same check as IsDeviceMigratable, but for the current project.
                return new ShowMigrationWizardCommand { Identifiable = _currentProject }.CanExecute(null);
            }
        }

        /// <summary>
        /// Gets or Sets the migrate device header text.
        /// </summary>
        public string MigrateDeviceHeaderText
        {
            get
            {
                return _migrateDeviceHeaderText;
            }

            set
            {
                _migrateDeviceHeaderText = value;
                RaisePropertyChanged(() => MigrateDeviceHeaderText);
            }
        }

        /// <summary>
        /// Gets or Sets the migrate project header text.
        /// </summary>
        public string MigrateProjectHeaderText
        {
            get
            {
                return _migrateProjectHeaderText;
            }

            set
            {
                _migrateProjectHeaderText = value;
                RaisePropertyChanged(() => MigrateProjectHeaderText);
            }
        }

        public ObservableCollection<string> RecentFiles
        {
            get
            {
                return _recentFiles;
            }
        }

        public DelegateCommand ShowMigrateDeviceWizard { get; private set; }

        public DelegateCommand ShowMigrateMlfbsWizard { get; private set; }

        public DelegateCommand ShowMigrateProjectWizard { get; private set; }

        public bool ShowDc24VNetworkConfigurator
        {
            get
            {
                // The editions service is resolved on every read, and the entry shows unless that
                // module is hidden for the edition.
                var editionService = ServiceLocator.Current.GetInstance<IEditionsService>();
                return !editionService.IsAppModuleHidden($"SolutionNavigation.Dc24VConfigurator");
            }
        }
        #endregion

        #region Methods
        private void CreateCommands()
        {
            // Each CanExecute is re-queried only through RaiseCanExecute, except MLFBS, which is
            // never raised here.
            ShowMigrateDeviceWizard = new DelegateCommand(OnShowMigrateDeviceWizardExecute, OnShowMigrateDeviceWizardCanExecute);
            ShowMigrateProjectWizard = new DelegateCommand(OnShowMigrateProjectWizardExecute, OnShowMigrateProjectWizardCanExecute);
            ShowMigrateMlfbsWizard = new DelegateCommand(OnShowMigrateMlfbsWizardExecute, OnShowMigrateMlfbsWizardCanExecute);
        }

        public override void Dispose()
        {
            // Unsubscribes before the commands are nulled, so no selection callback can reach
            // RaiseCanExecute afterwards.
            if (_stateMachineClientBusiness != null)
            {
                _stateMachineClientBusiness.Unsubscribe<DevicesSelectedState>(OnDeviceSelectedState);
                _stateMachineClientBusiness.Unsubscribe<ProjectsSelectedState>(OnProjectSelectedState);
            }
            if (_appSettings != null)
            {
                _appSettings.PropertyChanged -= OnPropertyChanged;
                _appSettings.RecentFilesChanged -= OnRecentFilesChanged;
            }
            ShowMigrateDeviceWizard = null;
            ShowMigrateProjectWizard = null;
            ShowMigrateMlfbsWizard = null;
            base.Dispose();
        }

        private Project GetDefaultProject()
        {
            // Falls back to the state machine's current state. Only a ProjectsSelectedState yields
            // a project; any other state yields null.
            var currentState = _stateMachineClientBusiness.GetCurrentState();

            if (currentState is ProjectsSelectedState)
            {
                var state = currentState as ProjectsSelectedState;
                return state.Project;
            }

            return null;
        }

        /// <summary>
        /// Gets or Sets the share project presenter.
        /// </summary>
        public IShareProjectPresenter ShareProjectPresenter
        {
            get
            {
                // Created on first access and then cached, so every later read returns the same
                // presenter.
                if (_shareProjectPresenter != null)
                {
                    return _shareProjectPresenter;
                }

                var metainfos = new ShareProjectMetaInfos(ShareProjectConstants.VisualizationMode.ControlCenter);
                _shareProjectPresenter = ShareProjectFactory.GetShareProjectPresenter(metainfos);
                return _shareProjectPresenter;
            }
        }

        private void InitMigration()
        {
            // With null arguments both headers get an empty name. The project falls back to one
            // already selected in the current state.
            OnProjectSelectedState(null);
            OnDeviceSelectedState(null);
        }

        private void OnDeviceSelectedState(DevicesSelectedState state)
        {
            var text = _textAppComponent.GetText(MigrateDeviceBaseText);
            // With a null state the device is cleared and the header shows an empty name.
            _currentDevice = state?.Device;
            var name = _currentDevice != null ? _currentDevice.Name : string.Empty;
            // WPF menu headers treat "_" as an access-key marker, so doubling it shows a literal
            // underscore. For example, "Drive_1" becomes "Drive__1" and is displayed as "Drive_1".
            name = name.Replace("_", "__");
            MigrateDeviceHeaderText = string.Format(text, name);
            RaiseCanExecute();
        }

        private void OnProjectSelectedState(ProjectsSelectedState state)
        {
            var text = _textAppComponent.GetText(MigrateProjectBaseText);
            _currentProject = state != null ? state.Project : null;
            // Any project selection clears the device and resets its header and command state
            // through the null call below.
            _currentDevice = null;
            OnDeviceSelectedState(null);

            if (_currentProject == null)
            {
                // A null state does not always mean no project: the current state may still hold a
                // selected project.
                _currentProject = GetDefaultProject();
            }

            var name = _currentProject != null ? _currentProject.Name : string.Empty;
            // Escapes underscores in the same way as the device name.
            name = name.Replace("_", "__");
            MigrateProjectHeaderText = string.Format(text, name);
            RaiseCanExecute();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the settings property name unchanged, so only bindings to same-named
            // properties here are refreshed.
            OnPropertyChanged(e.PropertyName);
        }

        private void OnRecentFilesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear first, because SetRecentProjects only appends and would otherwise duplicate
            // entries.
            RecentFiles.Clear();
            SetRecentProjects(_recentFiles);
            OnPropertyChanged("RecentFiles");
        }

        private bool OnShowMigrateDeviceWizardCanExecute()
        {
            return IsDeviceMigratable;
        }

        /// <summary>
        /// Called when SHOW_FIRMWAREMIGRATION has to be executed.
        /// </summary>
        private void OnShowMigrateDeviceWizardExecute()
        {
            // Opens the wizard for the device held when the command runs, which the selection
            // callbacks keep current.
            new ShowMigrationWizardCommand { Identifiable = _currentDevice }.Execute(null);
        }

        private bool OnShowMigrateMlfbsWizardCanExecute()
        {
            // Enablement comes from a new ShowMlfbsMigrationWizardCommand, with no selection
            // involved.
            return new ShowMlfbsMigrationWizardCommand().CanExecute(null);
        }

        private void OnShowMigrateMlfbsWizardExecute()
        {
            new ShowMlfbsMigrationWizardCommand().Execute(null);
        }

        private bool OnShowMigrateProjectWizardCanExecute()
        {
            return IsProjectMigratable;
        }

        /// <summary>
        /// Called when SHOW_PROJECTMIGRATION has to be executed.
        /// </summary>
        private void OnShowMigrateProjectWizardExecute()
        {
            new ShowMigrationWizardCommand { Identifiable = _currentProject }.Execute(null);
        }

        /// <summary>
        /// Raises the can execute for the migrate-commands.
        /// </summary>
        private void RaiseCanExecute()
        {
            // Both commands must already exist, which is why the constructor calls CreateCommands
            // before RegisterEvents and InitMigration.
            ShowMigrateProjectWizard.RaiseCanExecuteChanged();
            ShowMigrateDeviceWizard.RaiseCanExecuteChanged();
        }

        private void RegisterEvents()
        {
            // Both handlers run on each matching state change and are removed in Dispose.
            _stateMachineClientBusiness.Subscribe<DevicesSelectedState>(OnDeviceSelectedState);
            _stateMachineClientBusiness.Subscribe<ProjectsSelectedState>(OnProjectSelectedState);
        }

        /// <summary>
        /// Sets the recent projects.
        /// </summary>
        /// <param name="recentFiles">List of recent Files</param>
        private void SetRecentProjects(ObservableCollection<string> recentFiles)
        {
            // Only entries matching ".tia" are requested, and each one's Path is appended in the
            // order returned.
            var recentProjects = _appSettings.GetRecentProjects(".tia");
            recentProjects.ToList().ForEach(file => recentFiles.Add(file.Path));
        }

        #endregion
    }
}
