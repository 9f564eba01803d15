/*
 * Wraps the application's user-scoped Properties.Settings store behind IAppSettings, and most
 * property setters write their value into that store and persist it at once with Save.
 * Construction keeps the previously stored version and updates the store to the entry assembly's
 * version. It then starts three tasks that load recent files, load recent projects and migrate old
 * recent-file paths into recent projects. Their continuations run on the constructor's
 * synchronization context, so the constructor needs a thread that has one, such as the UI thread.
 * Recent files and projects live twice, in the persisted collections and in observable copies for
 * binding, and the methods that add or remove entries update both. The store's property-change and
 * saving events are forwarded through this class's own events.
 */
namespace Cyravex.SelectionTool.MainUIModule {
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Cyravex.Base.SelectionTool.Settings;
    using Cyravex.Base.Prism.SelectionTool.Helper;
    using Collections;
    using Collections.Generic;
    using Cyravex.Properties;
    using IO;
    using Logging;
    using Person;
    using Reflection;
    using ServiceLocation;
    using FileInfo = IO.FileInfo;

    public class AppSettings : IAppSettings, Cyravex.Base.Settings.IAppSettingsExtension {
        /// <summary>
        /// Applied only by AddRecentFile; AddRecentProject puts no limit on the number of recent
        /// projects.
        /// </summary>
        private const int MaxRecentFiles = 10;

        private static readonly DateTime DefaultCopyrightDate = new DateTime(2016, 01, 01);
        /// <summary>
        /// Stored version read before the constructor overwrites it, so callers can compare it with
        /// AppVersion to see whether the version changed since the last run.
        /// </summary>
        private readonly string _originalVersion;
        private readonly Properties.Settings _settings;
        /// <summary>
        /// Filled lazily from EditionHelper on first read.
        /// </summary>
        private string _actualEdition;
        /// <summary>
        /// Kept in this field rather than in the settings store, so its value lasts only for the
        /// lifetime of this instance.
        /// </summary>
        private string _orderListSortDirection;
        /// <summary>
        /// Observable copy of the persisted recent projects, filled later by the
        /// CheckRecentProjects continuation; readonly, so bindings to RecentProjects keep the same
        /// instance.
        /// </summary>
        private readonly ObservableCollection<FileInfo> _recentProjects = new ObservableCollection<FileInfo>();
        /// <summary>
        /// Replaced by a new collection in the CheckRecentFiles continuation, which also attaches
        /// the change handler; until then, changes to it raise no RecentFilesChanged.
        /// </summary>
        private ObservableCollection<string> _recentFiles = new ObservableCollection<string>();


        public AppSettings() {
            _settings = Properties.Settings.Default;
            _originalVersion = _settings.Version;
            string currentVersion = AssemblyHelper.GetEntryAssembly().GetAssemblyVersion();
            // Writing through AppVersion also saves, so the new version is persisted immediately;
            // when the versions match, nothing is written.
            if (_settings.Version != currentVersion) {
                AppVersion = currentVersion;
            }

            // These start background work whose continuations run later on the current
            // synchronization context, so the recent lists are still empty when the constructor
            // returns. MigrateRecentFiles reads the stored project paths on this thread before its
            // task starts.
            CheckRecentFiles();
            CheckRecentProjects();
            MigrateRecentFiles();

            // Ensures the collection is non-null, because EditionSettings, AddEditionSetting and
            // RemoveEditionSetting use it without a null check.
            CheckEditionSettings();

            // Subscribed last, so the version update made above is not forwarded.
            _settings.PropertyChanged += OnPropertyChanged;
            _settings.SettingsSaving += OnSettingsSaving;
        }


        public string ActualEdition {
            // Cached after the first read; the setter also updates the cache, so later reads don't
            // go back to EditionHelper.
            get { return _actualEdition ?? (_actualEdition = EditionHelper.GetCurrentEditionName()); }
            set {
                _actualEdition = value;
                EditionHelper.SaveActualEdition(value);
            }
        }

        public string ApplicationTitle {
            get {
                // A non-empty WindowTitle entry in the app config wins; otherwise the entry
                // assembly's title is used.
                string title = ConfigurationManager.AppSettings["WindowTitle"];
                if (!string.IsNullOrEmpty(title)) {
                    return title;
                }

                return AssemblyHelper.GetEntryAssembly().GetAssemblyTitle();
            }
        }

        public string AppVersion {
            get { return _settings.Version; }
            set {
                _settings.Version = value;
                Save();
            }
        }

        public bool AutoUpdate {
            get { return _settings.AutoUpdate; }
            set {
                _settings.AutoUpdate = value;
                Save();
            }
        }

        private IEnumerable<Person> Contacts {
            // Creates and stores an empty collection when the store has none. AddContact reads
            // this before writing to _settings.Contacts, so that collection exists by then.
            get { return _settings.Contacts ?? (_settings.Contacts = new PersonCollection()); }
        }

        public DateTime CopyrightDate {
            get {
                DateTime presentDate = DateTime.Now;

                // Example: if the clock reads a date before DefaultCopyrightDate, that default is
                // returned; any later date is returned unchanged.
                return presentDate > DefaultCopyrightDate ? presentDate : DefaultCopyrightDate;
            }
        }

        public string CredentialsUser {
            get { return _settings.CredentialsUser; }
            set {
                _settings.CredentialsUser = value;
                Save();
            }
        }

        public string CredentialsWord {
            get { return _settings.CredentialsWord; }
            set {
                _settings.CredentialsWord = value;
                Save();
            }
        }

        public string DefaultEditorUser {
            get { return _settings.DefaultEditorUser; }
            set {
                _settings.DefaultEditorUser = value;
                Save();
            }
        }

        public string DefaultSaveLocation {
            get { return _settings.DefaultSaveLocation; }
            set {
                _settings.DefaultSaveLocation = value;
                Save();
            }
        }

        public string DeviceId {
            get {
                if (!string.IsNullOrEmpty(_settings.DeviceId)) {
                    return _settings.DeviceId;
                }

                // Created once with KeyGenerator.GenerateKey(30) and saved immediately, so later
                // reads and later runs return the same id.
                _settings.DeviceId = KeyGenerator.GenerateKey(30);
                _settings.Save();
                return _settings.DeviceId;
            }
            // Writes are rejected; the id can only be created by the getter.
            set { throw new Exception("the app-id may not be accessed via the setter."); }
        }

        public IEnumerable<string> EditionSettings {
            get {
                // Relies on CheckEditionSettings having replaced a null collection during
                // construction.
                return _settings.EditionSettings.Cast<string>();
            }
        }

        private StringCollection InternalRecentFiles {
            // Creates the persisted list when the store has none; that new list is written only
            // when something later calls Save.
            get { return _settings.RecentFiles ?? (_settings.RecentFiles = new StringCollection()); }
        }

        private ObservableCollection<FileInfo> InternalRecentProjects {
            get { return _settings.RecentProjects ?? (_settings.RecentProjects = new FileCollection()); }
        }

        public string IpcCapdFilePath {
            get {
                var configurationFile = ConfigurationManager.AppSettings["IpcCapdFile"];
                if (string.IsNullOrEmpty(configurationFile)) {
                    throw new FileNotFoundException("No value found for required setting IpcCapdFile");
                }

                // Only the file name without extension is passed to the resource service, which
                // returns the path; for example, an entry of dir/Graph.xml gives the lookup name
                // Graph.
                var className = Path.GetFileNameWithoutExtension(configurationFile);
                return
                    ServiceLocator.Current.GetInstance<Cyravex.Base.Services.Resources.IXmlResourceService>()
                        .GetPathOfProductDefinitionGraph(className);
            }
            // Ignores its value; the path is always resolved from configuration.
            set { }
        }

        public bool IsHeadquaterVersion {
            // Always true; the setter ignores its value.
            get { return true; }
            set { }
        }

        public string Language {
            get { return _settings.Language; }
            set {
                _settings.Language = value;
                Save();
            }
        }

        /// <summary>
        /// The auto-properties here are held in memory only and are not written to the settings
        /// store.
        /// </summary>
        public string LanguagePreview { get; set; }

        public string LastUsedNetworkConfigurator { get; set; }

        public string LastView {
            get { return _settings.LastView; }
            set {
                _settings.LastView = value;
                Save();
            }
        }

        public bool LicenseConsidered {
            get { return _settings.LicenseConsidered; }
            set {
                _settings.LicenseConsidered = value;
                Save();
            }
        }

        public string OrderListGrouping {
            get { return _settings.OrderListGrouping; }
            set {
                _settings.OrderListGrouping = value;
                Save();
            }
        }

        public string OrderListSortDirection {
            get { return _orderListSortDirection; }
            set {
                _orderListSortDirection = value;
                Save();
            }
        }

        public string OrderListSorting {
            get { return _settings.OrderListSorting; }
            set {
                _settings.OrderListSorting = value;
                Save();
            }
        }

        public string OriginalVersion {
            get { return _originalVersion; }
        }

        public bool PortalAppNavigationClosed {
            get { return _settings.PortalAppNavigationClosed; }
            set {
                _settings.PortalAppNavigationClosed = value;
                Save();
            }
        }

        public string PriceSource {
            get { return _settings.PriceSource; }
            set {
                _settings.PriceSource = value;
                Save();
            }
        }

        public string PrintSaveFilePath { get; set; }

        public bool PrivacyPolicyDeclined {
            get { return _settings.PrivacyPolicyDeclined; }
            set {
                _settings.PrivacyPolicyDeclined = value;
                Save();
            }
        }

        [Obsolete("Alternativ RecentProjects verwenden.")]
        public IEnumerable<string> RecentFiles {
            // PathHelper.Exists with argument 1000 is evaluated again for each entry every time
            // the sequence is enumerated.
            get { return _recentFiles.Where(file => PathHelper.Exists(file, 1000)); }
        }


        public IEnumerable<FileInfo> RecentProjects {
            get { return _recentProjects; }
        }

        public bool SaveCredentials {
            get { return _settings.SaveCredentials; }
            set {
                _settings.SaveCredentials = value;
                Save();
            }
        }

        public string SelectedProjectView {
            get { return _settings.SelectedProjectView; }
            set {
                _settings.SelectedProjectView = value;
                Save();
            }
        }

        public bool ShowDeviceDimensionRulers {
            get { return _settings.ShowDeviceDimensionRulers; }
            set {
                _settings.ShowDeviceDimensionRulers = value;
                Save();
            }
        }

        public bool ShowPreAccessoriesInfo {
            get { return _settings.ShowPreAccessoriesInfo; }
            set {
                _settings.ShowPreAccessoriesInfo = value;
                Save();
            }
        }

        public bool ShowProjectNotice {
            get { return _settings.ShowProjectNotice; }
            set {
                _settings.ShowProjectNotice = value;
                Save();
            }
        }

        public string[] StartParameter { get; set; }

        public string StartView {
            get { return _settings.StartView; }
            set {
                _settings.StartView = value;
                Save();
            }
        }


        /// <summary>
        /// Each contact is checked against the existing collection before it is added, so a
        /// duplicate throws and stops the loop. Contacts added before it stay in the collection,
        /// but Save is skipped.
        /// </summary>
        public void AddContact(params Person[] contacts) {
            if (contacts == null) {
                throw new ArgumentNullException("contacts");
            }

            contacts.ForEach(contact => {
                if (Contacts.Contains(contact)) {
                    throw new Exception("duplicated item.");
                }

                _settings.Contacts.Add(contact);
            });

            Save();
        }

        public void AddEditionSetting(string value) {
            _settings.EditionSettings.Add(value);
            Save();
        }

        [Obsolete("Alternativ AddRecentProject verwenden.")]
        public void AddRecentFile(string file) {
            // Moves an existing entry to the front instead of duplicating it: it is removed from
            // both lists here and reinserted at index 0 below.
            if (InternalRecentFiles.Contains(file)) {
                InternalRecentFiles.Remove(file);
                _recentFiles.Remove(file);
            }

            // Example: with 10 entries and a new path, the last entry is dropped from both lists
            // and the insert brings the count back to 10. Both lists are indexed alike, so the
            // observable copy must mirror the stored list entry for entry.
            int recentProjectsCount = InternalRecentFiles.Count;
            if (MaxRecentFiles == recentProjectsCount) {
                InternalRecentFiles.RemoveAt(recentProjectsCount - 1);
                _recentFiles.RemoveAt(recentProjectsCount - 1);
            }

            // This method does not call Save; the change is persisted by the next Save made
            // elsewhere.
            InternalRecentFiles.Insert(0, file);
            _recentFiles.Insert(0, file);
        }

        public void AddRecentProject(FileInfo fileInfo) {
            // Removing first means a reopened project moves to the front instead of appearing
            // twice.
            RemoveExistingRecentProject(fileInfo);

            InternalRecentProjects.Insert(0, fileInfo);
            _recentProjects.Insert(0, fileInfo);
            Save();
        }

        private void CheckEditionSettings() {
            if (_settings.EditionSettings == null) {
                _settings.EditionSettings = new StringCollection();
            }
        }

        private void CheckRecentFiles() {
            // Captured on the calling thread, so the continuation below runs on it and builds the
            // observable collection there.
            TaskScheduler synchronizationContext = TaskScheduler.FromCurrentSynchronizationContext();
            // The task only reads the property; the continuation reads InternalRecentFiles again
            // instead of using the task's result.
            Task.Factory.StartNew(() => InternalRecentFiles)
            .ContinueWith(recentFiles => {
                _recentFiles = new ObservableCollection<string>();
                foreach (var file in InternalRecentFiles) {
                    _recentFiles.Add(file);
                }

                // The handler is attached after the initial fill, so the adds above raise no
                // events; the call with null arguments that follows notifies listeners once about
                // the loaded state.
                _recentFiles.CollectionChanged += OnRecentFilesChanged;

                // trigger event to react on initial state
                OnRecentFilesChanged(null, null);
            }, synchronizationContext);
        }

        private void CheckRecentProjects() {
            TaskScheduler synchronizationContext = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory.StartNew(() => InternalRecentProjects)
            .ContinueWith(recentProjects => {
                foreach (var project in InternalRecentProjects) {
                    // Local projects that PathHelper.Exists rejects are left out of the observable
                    // list but stay in the stored list.
                    if (project.Platform == FilePlatforms.Local &&
                        !PathHelper.Exists(project.Path, 1000)) {
                        continue;
                    }

                    if (project.Platform == FilePlatforms.Local) {
                        // Name and last write time are refreshed from the file system for local
                        // projects; the same objects are then added to the observable list.
                        // SharePoint entries are added unchanged.
                        System.IO.FileInfo apiFileInfo = new System.IO.FileInfo(project.Path);
                        project.Name = apiFileInfo.Name;
                        project.LastWriteTime = apiFileInfo.LastWriteTime;
                    }

                    _recentProjects.Add(project);
                }
            }, synchronizationContext);
        }


        /// <summary>
        /// The settings as an XML document, one element per setting.
        /// </summary>
        public XDocument ExportSettings() {
            return _settings.GetSettings();
        }

        public IEnumerable<Person> GetContacts() {
            return Contacts;
        }

        [Obsolete("Alternativ GetRecentProjects() verwenden.")]
        public IEnumerable<string> GetRecentFiles(string fileExtension) {
            // Empty paths are dropped and the rest are matched with EndsWith, which is
            // case-sensitive, so ".xml" does not match "A.XML".
            return RecentFiles == null
                ? new List<string>()
                : RecentFiles.Where(file => !string.IsNullOrEmpty(file))
                    .Where(file => file.EndsWith(fileExtension));
        }

        public IEnumerable<FileInfo> GetRecentProjects(string fileExtension) {
            return RecentProjects == null
                ? new List<FileInfo>()
                : RecentProjects.Where(file => !string.IsNullOrEmpty(file.Path))
                     .Where(file => file.Path.EndsWith(fileExtension));
        }

        /// <summary>
        /// Takes the values of an exported settings document; a later Save persists them.
        /// </summary>
        public void ImportSettings(XDocument settingsContent) {
            _settings.SetSettings(settingsContent);
        }

        private void MigrateRecentFiles() {
            // Collected on the calling thread before the task starts, so each file below needs
            // only one hash lookup.
            HashSet<string> recentProjectPaths = new HashSet<string>(
                InternalRecentProjects.Select(recentProject => recentProject.Path)
            );

            TaskScheduler synchronizationContext = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory.StartNew(() => InternalRecentFiles)
            .ContinueWith(recentFiles => {
                foreach (string recentFile in InternalRecentFiles) {
                    // Only files that are not yet recent projects and that PathHelper.Exists still
                    // finds are migrated. Here Name drops the extension.
                    if (!recentProjectPaths.Contains(recentFile) && PathHelper.Exists(recentFile, 1000)) {
                        System.IO.FileInfo apiFileInfo = new System.IO.FileInfo(recentFile);
                        FileInfo fileInfo = new FileInfo {
                            Name = Path.GetFileNameWithoutExtension(apiFileInfo.Name),
                            Path = recentFile,
                            LastWriteTime = apiFileInfo.LastWriteTime,
                            Platform = FilePlatforms.Local
                        };
                        // AddRecentProject inserts at the front and saves for each file, so the
                        // last migrated file ends up first.
                        AddRecentProject(fileInfo);
                    }
                }
            }, 
            synchronizationContext);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Forwards the store's event with the store as sender.
            PropertyChanged?.Invoke(sender, e);
        }

        private void OnRecentFilesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs eventArgs) {
            RecentFilesChanged?.Invoke(sender, eventArgs);
        }

        private void OnSettingsSaving(object sender, CancelEventArgs e) {
            SettingsSaving?.Invoke(sender, e);
        }

        public void RemoveContact(params Person[] contacts) {
            if (contacts == null) {
                throw new ArgumentNullException("contacts");
            }

            contacts.ForEach(contact => { _settings.Contacts.Remove(contact); });
            Save();
        }

        public void RemoveEditionSetting(string value) {
            // Returns early, without saving, when the value is absent.
            if (!_settings.EditionSettings.Contains(value)) {
                return;
            }

            _settings.EditionSettings.Remove(value);
            Save();
        }

        private void RemoveExistingRecentProject(FileInfo fileInfo) {
            // Local entries match by Path and SharePoint entries by Id; only the first match is
            // removed from both lists.
            if (fileInfo.Platform == FilePlatforms.Local) {
                var localFileComparer = new LambdaComparer<FileInfo>((pair1, pair2) => pair1.Path == pair2.Path);
                if (InternalRecentProjects.Contains(fileInfo, localFileComparer)) {
                    var recentProject =
                        InternalRecentProjects.First(project => project.Path == fileInfo.Path);
                    InternalRecentProjects.Remove(recentProject);
                    _recentProjects.Remove(recentProject);
                }
            }
            else if (fileInfo.Platform == FilePlatforms.SharePoint) {
                var sharePointFileComparer = new LambdaComparer<FileInfo>((pair1, pair2) => pair1.Id == pair2.Id);
                if (InternalRecentProjects.Contains(fileInfo, sharePointFileComparer)) {
                    var recentProject =
                        InternalRecentProjects.First(project => project.Id == fileInfo.Id);
                    InternalRecentProjects.Remove(recentProject);
                    _recentProjects.Remove(recentProject);
                }
            }
            else {
                // Any other platform throws before anything is removed, so AddRecentProject
                // inserts nothing for it.
                throw new Exception(string.Format("No platform information for {0}.", fileInfo.Name));
            }
        }

        public void ResetDefaultSettings() {
            // Works on Properties.Settings.Default directly; the observable recent lists and the
            // cached fields of this instance are not rebuilt here.
            Properties.Settings.Default.Reset();
            Properties.Settings.Default.Reload();
        }

        public void Save() {
            _settings.Save();
        }


        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler RecentFilesChanged;
        public event System.Configuration.SettingsSavingEventHandler SettingsSaving;
    }
}
