/*
 * Drives a load/save dialog that lists projects under three tabs: Recent entries from the app
 * settings, Cloud files from the server file service, and Local entries from the recent settings.
 * The constructor resolves services from the service locator first. InitContent then captures the
 * UI task scheduler, creates the commands and sets the first tab. Each tab change starts a
 * background fetch whose continuation fills the matching collection on the UI thread and tries to
 * preselect the active project. Opening a project either uses a local path or downloads a cloud
 * file to a temp folder, then runs FileOpenCommand and reacts once when the business state machine
 * next waits for input. Most property setters call RefreshCommands, which re-evaluates every
 * command and recomputes ProjectCanBeShared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Platform.CloudNotification;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels
{
    public class ContentViewModel : ViewModelBase
    {
        #region Constructors

        #region Public

        /// <summary>
        /// DefineServices must run before InitContent, because setting the first tab uses the
        /// settings, commercial and server services it assigns. If no service locator is available,
        /// every service field stays null.
        /// </summary>
        public ContentViewModel(LoadSaveActions loadSaveAction, FileTypes? fileType = null)
        {
            LoadSaveAction = loadSaveAction;

            DefineServices();

            // A tab chosen by the caller makes the first PreSelectProject call skip automatic
            // selection once, so the caller's tab is not replaced by the tab of the active
            // project.
            if (fileType.HasValue)
            {
                _isProjectTypeFromOutside = true;
            }

            InitContent(fileType);
        }

        #endregion

        #endregion

        #region Properties

        #region Public

        public DelegateCommand BrowseLocalCommand { get; set; }
        public ObservableCollection<ItemViewModel> CloudProjects
        {
            // The collection is created on first read, so bindings and the load continuations
            // never see null.
            get { return _cloudProjects ?? (_cloudProjects = new ObservableCollection<ItemViewModel>()); }
        }

        public bool HasCloudConnectionExcpetion
        {
            get { return _hasCloudConnectionExcpetion; }
            set
            {
                _hasCloudConnectionExcpetion = value;
                RaisePropertyChanged(() => HasCloudConnectionExcpetion);
            }
        }

        public bool IsCloudLogout
        {
            get { return _isCloudLogout; }
            set
            {
                _isCloudLogout = value;
                RaisePropertyChanged(() => IsCloudLogout);
            }
        }

        /// <summary>
        /// The setter refreshes the commands, which disables ReloadProjectCommand on the Cloud tab
        /// while a cloud fetch is running.
        /// </summary>
        public bool LoadingCloudProjects
        {
            get { return _loadingCloudProjects; }
            set
            {
                _loadingCloudProjects = value;
                RaisePropertyChanged(() => LoadingCloudProjects);

                RefreshCommands();
            }
        }

        public bool LoadingRecentLocalProjects
        {
            get { return _loadingRecentLocalProjects; }
            set
            {
                _loadingRecentLocalProjects = value;
                RaisePropertyChanged(() => LoadingRecentLocalProjects);

                RefreshCommands();
            }
        }

        public bool LoadingRecentProjects
        {
            get { return _loadingRecentProjects; }
            set
            {
                _loadingRecentProjects = value;
                RaisePropertyChanged(() => LoadingRecentProjects);

                RefreshCommands();
            }
        }

        public LoadSaveActions LoadSaveAction { get; private set; }
        public ObservableCollection<ItemViewModel> LocalProjects
        {
            get { return _localProjects ?? (_localProjects = new ObservableCollection<ItemViewModel>()); }
        }

        public IMallLoginPresenter LoginPresenter
        {
            get { return _loginPresenter; }
        }

        public DelegateCommand NewCloudFolderCommand { get; set; }

        public string NewFolderName
        {
            get { return _newFolderName; }
            set
            {
                _newFolderName = value;
                RaisePropertyChanged(() => NewFolderName);
                RefreshCommands();
            }
        }

        public DelegateCommand NewProjectCommand { get; private set; }

        /// <summary>
        /// The getter detaches DetermineCloudProjectsAsync from MallConnectionChanged while it
        /// checks the connection and then attaches it again. A connection event raised during the
        /// check therefore does not start a cloud reload. This matters because
        /// DetermineCloudProjectsAsync itself raises a change notification for this property, which
        /// makes bindings read it again.
        /// </summary>
        public bool NoInternet
        {
            get
            {
                _commercialService.MallConnectionChanged -= DetermineCloudProjectsAsync;
                bool noInternet = !_commercialService.CheckInternetConnection();
                _commercialService.MallConnectionChanged += DetermineCloudProjectsAsync;

                return noInternet;
            }
        }

        public DelegateCommand<ItemViewModel> OpenProjectCommand { get; set; }

        public bool ProjectCanBeShared
        {
            get { return _projectCanBeShared; }
            set
            {
                _projectCanBeShared = value;
                RaisePropertyChanged(() => ProjectCanBeShared);
            }
        }

        /// <summary>
        /// Typing a name that differs from the selected project clears the selection, so a typed
        /// name is never shown paired with another item. Example: with "Alpha" selected, entering
        /// "Alpha2" sets SelectedFileItem to null. Clearing the selection does not touch
        /// ProjectName, so the two setters do not loop.
        /// </summary>
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;

                if (SelectedFileItem != null && SelectedFileItem.IsProject && SelectedFileItem.Name != _projectName)
                {
                    SelectedFileItem = null;
                }

                RaisePropertyChanged(() => ProjectName);
            }
        }

        /// <summary>
        /// The Cloud tab is left out for the edition flag or for the single catalog mode value
        /// tested below. Every list starts with Recent, which InitContent uses as the default tab.
        /// </summary>
        public IEnumerable<FileTypes> ProjectTypes
        {
            get
            {
                if (_editionsService.IsEghEdition)
                    return new List<FileTypes> { FileTypes.Recent, FileTypes.Local };

                if (_commercialService.GetCatalogMode() == "CA01")
                    return new List<FileTypes> { FileTypes.Recent, FileTypes.Local };
                
                return new List<FileTypes> { FileTypes.Recent, FileTypes.Cloud, FileTypes.Local };
            }
        }

        public ObservableCollection<ItemViewModel> RecentProjects
        {
            get { return _recentProjects ?? (_recentProjects = new ObservableCollection<ItemViewModel>()); }
        }

        public DelegateCommand ReloadProjectCommand { get; set; }
        public DelegateCommand RemoveItemCommand { get; set; }

        public string Rename
        {
            get { return _rename; }
            set
            {
                _rename = value;
                RaisePropertyChanged(() => Rename);
                RefreshCommands();
            }
        }

        public DelegateCommand RenameCommand { get; set; }

        public DelegateCommand SaveAsProjectCommand { get; private set; }

        public DelegateCommand SaveProjectCommand { get; private set; }

        public DelegateCommand SearchBackCommand { get; set; }
        public DelegateCommand SearchNextCommand { get; set; }

        /// <summary>
        /// After a search change, the current selection is kept if it is still among the matches.
        /// Otherwise the first match is selected, or the selection is cleared when nothing matches.
        /// Example: matches [A, B] with C selected selects A. An empty text matches every item that
        /// has a name.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);

                RefreshCommands();

                List<ItemViewModel> items = SearchItems(_searchText).ToList();
                if (!items.Any())
                {
                    SelectedFileItem = null;
                    return;
                }

                int selectedItemIndex = items.IndexOf(SelectedFileItem);
                if (-1 == selectedItemIndex)
                {
                    SelectedFileItem = items.FirstOrDefault();
                    return;
                }
            }
        }

        /// <summary>
        /// The field is assigned before ProjectName is set, so the ProjectName setter compares
        /// against the new item, finds the same name and keeps the selection. A non-null selection
        /// also creates the share presenter on first use and hands it the item's ProjectId.
        /// </summary>
        public ItemViewModel SelectedFileItem
        {
            get { return _selectedFileItem; }
            set
            {
                _selectedFileItem = value;
                RaisePropertyChanged(() => SelectedFileItem);
                if (_selectedFileItem != null)
                {
                    ShareProjectPresenter.SetOptionalSolutionToShare(_selectedFileItem.ProjectId);
                    ProjectName = _selectedFileItem.IsProject ? _selectedFileItem.Name : ProjectName;
                }

                RefreshCommands();
            }
        }
        /// <summary>
        /// Selecting the tab that is already active returns early, so it does not reload;
        /// ReloadProjectCommand exists for that. A new tab clears the selection and starts that
        /// tab's background load. Choosing Local also resets the cloud status flags. ProjectName is
        /// cleared synchronously, before the list arrives; the load continuation may set it again
        /// through preselection.
        /// </summary>
        public FileTypes SelectedProjectType
        {
            get { return _selectedProjectType; }
            set
            {
                if (_selectedProjectType == value)
                {
                    return;
                }

                _selectedProjectType = value;
                SelectedFileItem = null;

                switch (_selectedProjectType)
                {
                    case FileTypes.Cloud:
                        DetermineCloudProjectsAsync();
                        break;

                    case FileTypes.Local:
                        DetermineRecentProjectsAsync();
                        ResetCloudInfos();
                        break;

                    case FileTypes.Recent:
                        DetermineRecentProjectsByAppSettingsAsync();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                ProjectName = null;
                RaisePropertyChanged(() => SelectedProjectType);
            }
        }

        /// <summary>
        /// The presenter is created on first read, including a read triggered by the
        /// SelectedFileItem setter. Its ShareStatusChanged handler is attached exactly once, at
        /// creation.
        /// </summary>
        public IShareProjectPresenter ShareProjectPresenter
        {
            get
            {
                if (_shareProjectPresenter != null)
                    return _shareProjectPresenter;

                ShareProjectMetaInfos shareProjectMetaInfos = new ShareProjectMetaInfos(ShareProjectConstants.VisualizationMode.SaveAndLoad);
                _shareProjectPresenter = ShareProjectFactory.GetShareProjectPresenter(shareProjectMetaInfos);
                _shareProjectPresenter.ShareStatusChanged += OnShareStatusChanged;

                return _shareProjectPresenter;
            }
        }

        public bool ShowInPortalView { get; internal set; }

        public DelegateCommand<ItemViewModel> UnlockFileCommand { get; set; }

        #endregion

        #endregion

        #region Methods

        #region Public

        #region Overrides of IDisposable

        /// <summary>
        /// Handlers on the long-lived commercial service and on the share presenter are detached so
        /// they no longer call into this instance. UnregistCommands nulls every command, so later
        /// RefreshCommands calls from late load continuations do nothing. Items in the local and
        /// cloud lists are disposed last.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            ProjectOpening = null;

            _loginPresenter?.Dispose();

            if (_commercialService != null)
                _commercialService.MallConnectionChanged -= DetermineCloudProjectsAsync;

            _selectedFileItem = null;
            _projectName = null;
            _taskScheduler = null;
            if (_shareProjectPresenter != null)
            {
                _shareProjectPresenter.ShareStatusChanged -= OnShareStatusChanged;
                _shareProjectPresenter.ShareLinkApplied -= OnShareLinkApplied;
            }
            _shareProjectPresenter?.Dispose();
            _shareProjectPresenter = null;

            UnregistCommands();

            LocalProjects.ForEach(item => item.Dispose());
            CloudProjects.ForEach(item => item.Dispose());
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Flattens one cloud item and its descendants depth-first, with each parent placed before
        /// its children. Example: A with children B (which has child C) and D gives [A, B, C, D].
        /// Outside the Cloud tab, or for a null parent, it returns an empty list, so cloud searches
        /// and cloud preselection find nothing there.
        /// </summary>
        private IEnumerable<ItemViewModel> GetAllCloudItems(ItemViewModel parent)
        {
            if (SelectedProjectType != FileTypes.Cloud)
            {
                return new List<ItemViewModel>();
            }

            if (parent == null)
            {
                return new List<ItemViewModel>();
            }

            List<ItemViewModel> parents = new List<ItemViewModel>();
            foreach (ItemViewModel subItem in parent.SubItems)
            {
                parents.AddRange(GetAllCloudItems(subItem));
            }

            parents.Insert(0, parent);

            return parents;
        }

        private ItemViewModel GetParent(ItemViewModel startElement, ItemViewModel child)
        {
            if (startElement.SubItems.Contains(child))
            {
                return startElement;
            }

            return startElement.SubItems.Select(subItem => GetParent(subItem, child)).FirstOrDefault();
        }

        /// <summary>
        /// Sharing needs a project name, a selected item that is not locked, and the current user
        /// being the owner of that project.
        /// </summary>
        private bool GetProjectCanBeShared()
        {
            if (string.IsNullOrEmpty(ProjectName))
            {
                return false;
            }

            if (SelectedFileItem == null)
            {
                return false;
            }

            if (SelectedFileItem.IsLocked)
            {
                return false;
            }

            if (!SelectedFileItem.IsProjectOwner)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the download folder under the user's temp path and creates it if it is missing.
        /// CloudTempFolder ends with a backslash, so the result ends with a separator as well. The
        /// prefix check in OnOpenProjectCommandExecute relies on that separator.
        /// </summary>
        internal static string GetTiaTemporaryRootPath()
        {
            string temp = Path.Combine(Path.GetTempPath(), CloudTempFolder);
            if (!Directory.Exists(temp))
                Directory.CreateDirectory(temp);

            return temp;
        }

        /// <summary>
        /// Also runs as the MallConnectionChanged handler. The list, the selection and the name are
        /// cleared synchronously. When no mall connection exists, only the logout flag is set, so
        /// the view can show the login presenter, and nothing is fetched. Otherwise the server
        /// files are read on a pool thread and mapped to item view models there. The continuation
        /// then runs on the UI scheduler captured in InitContent.
        /// </summary>
        private void DetermineCloudProjectsAsync()
        {
            CloudProjects.Clear();

            SelectedFileItem = null;
            ProjectName = null;
            IsCloudLogout = false;

            RaisePropertyChanged(() => NoInternet);
            RaisePropertyChanged(() => IsCloudLogout);
            if (!_commercialService.IsConnected())
            {
                IsCloudLogout = true;

                RaisePropertyChanged(() => LoginPresenter);
                RaisePropertyChanged(() => IsCloudLogout);
                return;
            }

            LoadingCloudProjects = true;

            Task.Factory.StartNew(() => _serverFileService.GetFiles()
                    .Select(serverFile => new ProjectFile(serverFile.Name, FileTypes.Cloud)
                    {
                        Id = serverFile.Id,
                        LastChanged = serverFile.LastWriteTime,
                        Status = serverFile.Status,
                        SolutionStatus = serverFile.SolutionStatus,
                        IsProjectOwner = serverFile.IsProjectOwner
                    })
                    .Select(file => new ItemViewModel(file))
                    .ToList())
                .ContinueWith(taskResult =>
                {
                    if (taskResult == null)
                    {
                        return;
                    }

                    // The error and loading flags are reset before the fault check, so a faulted
                    // fetch still ends the loading state.
                    HasCloudConnectionExcpetion = false;

                    LoadingCloudProjects = false;

                    // Exception is checked before Result, because reading Result on a faulted task
                    // would throw an AggregateException. Reading Exception also marks the fault as
                    // observed.
                    if (taskResult.Exception != null)
                    {
                        HasCloudConnectionExcpetion = true;
                        return;
                    }

                    CloudProjects.AddRange(taskResult.Result);
                    RaisePropertyChanged(() => CloudProjects);

                    // Selects the active solution if it is a .tiacloud project present in the
                    // fetched tree.
                    PreSelectProject(FileTypes.Cloud);
                }, _taskScheduler);
        }

        /// <summary>
        /// The Local tab does not scan any folder. It shows only the recent-project entries from
        /// the settings whose platform is Local, newest first, each with its stored path. The
        /// logout flag follows whether commercial cookies are present.
        /// </summary>
        private void DetermineRecentProjectsAsync()
        {
            LocalProjects.Clear();

            SelectedFileItem = null;
            ProjectName = null;
            IsCloudLogout = _commercialService?.CommercialCookies == null;

            LoadingRecentLocalProjects = true;

            Task.Factory.StartNew(() => _appSettings.RecentProjects.Where(project => project.Platform == FilePlatforms.Local)
                    .OrderByDescending(file => file.LastWriteTime)
                    .Select(info => new ProjectFile(PathHelper.GetFileNameWithoutTiaExtension(info.Name), info.Platform)
                    {
                        LastChanged = info.LastWriteTime,
                        Path = info.Path,
                        Id = info.Id
                    })
                    .Select(file => new ItemViewModel(file))
                    .ToList())
                .ContinueWith(taskResult =>
                {
                    if (taskResult == null)
                    {
                        return;
                    }

                    LocalProjects.AddRange(taskResult.Result);
                    RaisePropertyChanged(() => LocalProjects);

                    // Preselection runs before the loading flag is cleared, so the commands
                    // refresh after the selection is already in place.
                    PreSelectProject(FileTypes.Local);

                    LoadingRecentLocalProjects = false;
                }, _taskScheduler);
        }

        /// <summary>
        /// The Recent tab lists every recent entry regardless of platform, newest first. The server
        /// list is read only to mark cloud entries as locked or unlocked. Only local entries keep a
        /// stored path; cloud entries get an empty path.
        /// </summary>
        private void DetermineRecentProjectsByAppSettingsAsync()
        {
            RecentProjects.Clear();

            SelectedFileItem = null;
            ProjectName = null;

            LoadingRecentProjects = true;
            IsCloudLogout = _commercialService?.CommercialCookies == null;
            Task.Factory.StartNew(() =>
                    {
                        // The server list is fetched once and looked up per cloud entry. When it
                        // cannot be fetched, the entries are still listed with their default status.
                        IEnumerable<ServerFile> serverFiles;
                        try
                        {
                            serverFiles = _serverFileService.GetFiles().ToList();
                        }
                        catch (Exception)
                        {
                            serverFiles = new List<ServerFile>();
                        }

                        return _appSettings.RecentProjects
                            .OrderByDescending(file => file.LastWriteTime)
                            .Select(info =>
                            {
                                ProjectFile projectFile = new ProjectFile(PathHelper.GetFileNameWithoutTiaExtension(info.Name), info.Platform)
                                {
                                    LastChanged = info.LastWriteTime,
                                    Path = info.Platform == FilePlatforms.Local ? info.Path : string.Empty,
                                    Id = info.Id
                                };

                                if (info.Platform == FilePlatforms.Cloud)
                                {
                                    ServerFile serverFile = serverFiles.FirstOrDefault(file => file.Id == info.Id);
                                    if (serverFile != null)
                                    {
                                        // A server file with Locked status maps to
                                        // BlockedFormSelectionTool and any other status maps to
                                        // NoLocked. Cloud entries that are not on the server keep
                                        // the ProjectFile default.
                                        projectFile.SolutionStatus = serverFile.Status == FileStatus.Locked ? SolutionStatus.BlockedFormSelectionTool : SolutionStatus.NoLocked;
                                    }
                                }

                                return projectFile;
                            })
                            .Select(file => new ItemViewModel(file))
                            .ToList();
                    })
                .ContinueWith(taskResult =>
                {
                    if (taskResult == null)
                    {
                        return;
                    }

                    // The list is cleared again here, on the UI scheduler, so it holds only this
                    // result even if another load added items after the synchronous clear.
                    RecentProjects.Clear();

                    // A faulted load leaves the list empty and only ends the loading state. Result
                    // is not read because it would rethrow.
                    if (taskResult.Status == TaskStatus.Faulted)
                    {
                        LoadingRecentProjects = false;
                        return;
                    }

                    RecentProjects.AddRange(taskResult.Result);
                    RaisePropertyChanged(() => RecentProjects);

                    PreSelectProject(FileTypes.Recent);

                    LoadingRecentProjects = false;
                }, _taskScheduler);
        }

        /// <summary>
        /// Removing the handler before adding it guarantees that this instance is attached to
        /// MallConnectionChanged only once.
        /// </summary>
        private void DefineServices()
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _dialogService = serviceLocator.GetInstance<IDialogService>();
            _appSettings = serviceLocator.GetInstance<IAppSettings>();
            _serverFileService = serviceLocator.GetInstance<IServerFileService>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _commercialService.MallConnectionChanged -= DetermineCloudProjectsAsync;
            _commercialService.MallConnectionChanged += DetermineCloudProjectsAsync;
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            _cacheAppComponent = serviceLocator.GetInstance<ICacheAppComponent>();
            _messenger = serviceLocator.GetInstance<IMessenger>();
            _appTerminationService = serviceLocator.GetInstance<IApplicationTerminationService>();
            _stateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _navigationManager = serviceLocator.GetInstance<INavigationManager>();
            _appComponent = serviceLocator.GetInstance<IAppComponent>();
            _editionsService = serviceLocator.GetInstance<IEditionsService>();
            _infoWaitingPopup = serviceLocator.GetInstance<IInfoWaitingPopUpService>();
            _changeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
            _logger = serviceLocator.GetInstance<ILogger>();
            _statisticService = serviceLocator.GetInstance<IStatisticsService>();
            _popupService = serviceLocator.GetInstance<IPopupService>();
            _cloudNotificationService = serviceLocator.GetInstance<ICloudNotificationService>();
        }

        /// <summary>
        /// The solution name is written to the field, bypassing the setter, so no selection
        /// clearing or change notification happens during construction. The scheduler must be
        /// captured before the first tab is set, because that setter starts a load whose
        /// continuation uses it. TaskScheduler.FromCurrentSynchronizationContext throws if the
        /// constructing thread has no synchronization context. The commands are also created first,
        /// so the first refresh sees them.
        /// </summary>
        private void InitContent(FileTypes? fileType)
        {
            Solution solution = SolutionHelper.GetSolution(_solutionGraph);
            if (null != solution)
            {
                _projectName = solution.Name;
                if (SelectedProjectType == FileTypes.Local)
                {
                    _projectName += ".tia";
                }
            }

            _loginPresenter = MallLoginFactory.GetMallLoginPresenter();

            _taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            RegistCommands();

            SelectedProjectType = fileType ?? ProjectTypes.FirstOrDefault();
        }

        private bool OnBrowseLocalCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Builds an item from the chosen file with its full path and passes it to
        /// OpenProjectCommand explicitly, so the local-path branch runs regardless of the current
        /// selection. The name keeps the file extension because FileInfo.Name includes it.
        /// </summary>
        private void OnBrowseLocalCommandExecute()
        {
            OpenFileDialog saveDialog = _dialogService.CreateOpenFileDialog("tia", _textProvider.GetText(LocalTiaFileFormat)) as OpenFileDialog;
            if (saveDialog == null)
                return;
            saveDialog.Multiselect = false;

            if (saveDialog.ShowDialog() != DialogResult.OK)
                return;

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(saveDialog.FileName);

            ProjectFile projectFile = new ProjectFile(fileInfo.Name, FileTypes.Local)
            {
                LastChanged = fileInfo.LastWriteTime,
                Path = fileInfo.FullName
            };

            OpenProjectCommand?.Execute(new ItemViewModel(projectFile)).Wait();
        }

        #region OnBusinessWaitingStateByFileOpen

        /// <summary>
        /// A one-shot handler: it unsubscribes first, so later waiting states after the open do
        /// nothing here. It selects the solution's default project or, when there is none, waits
        /// for ProjectCreatedMessage and creates one. When the opened file is a .tiacloud copy, the
        /// solution is then locked on the server.
        /// </summary>
        private void OnBusinessWaitingStateByFileOpen(BusinessWaitingForInputState state)
        {
            _stateMachineClientBusiness.Unsubscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByFileOpen);
            Project project = SolutionHelper.GetDefaultProject(_solutionGraph);
            if (null != project)
            {
                _stateMachineClientBusiness.Process(new ProjectsSelectedMessage(this, project));
            }
            else
            {
                _messenger.Subscribe<ProjectCreatedMessage>(OnProjectCreatedMessage);
                new CreateProjectCommand().Execute(SolutionHelper.GetSolution(_solutionGraph));
            }

            if (Path.GetExtension(_appComponent.FileProperties.ActivTiaFilePath) != ".tiacloud") return;

            Solution solution = SolutionHelper.GetSolution(_solutionGraph);
            _serverFileService.LockProjects(new[] { new ServerFile { Id = solution.Id } });
        }

        #endregion

        private bool OnNewCloudFolderCommandCanExecute()
        {
            return !string.IsNullOrEmpty(NewFolderName);
        }

        private void OnNewCloudFolderCommandExecute()
        {
            if (string.IsNullOrEmpty(NewFolderName))
            {
                return;
            }

            if (SelectedProjectType != FileTypes.Cloud)
            {
                return; // Local folders are not yet supported.
            }

            NewFolderName = null;
        }

        #region OnNewProjectCommand

        /// <summary>
        /// Availability and action are both delegated to a fresh FileNewCommand.
        /// </summary>
        private bool OnNewProjectCommandCanExecute()
        {
            return new FileNewCommand().CanExecute(null);
        }

        private void OnNewProjectCommandExecute()
        {
            new FileNewCommand().Execute(null);
            RefreshCommands();
        }

        #endregion

        #region OnOpenProjectCommand

        /// <summary>
        /// A non-null argument is judged on its own, whatever is selected. A null argument falls
        /// back to the selection. Example: null with an unlocked selected project returns true; a
        /// locked item passed in returns false even if an openable item is selected.
        /// </summary>
        private bool OnOpenProjectCommandCanExecute(ItemViewModel projectItem)
        {
            if (projectItem != null && projectItem.IsProject && !projectItem.IsLocked)
            {
                return true;
            }

            return projectItem == null && SelectedFileItem != null && SelectedFileItem.IsProject && !SelectedFileItem.IsLocked;
        }

        /// <summary>
        /// The same fallback and checks as CanExecute are repeated, because Execute can be called
        /// directly, as OnBrowseLocalCommandExecute does. The state handler is subscribed before
        /// anything is opened, so a waiting state reached during the open is caught.
        /// </summary>
        private void OnOpenProjectCommandExecute(ItemViewModel projectItem)
        {
            if (projectItem == null)
            {
                projectItem = SelectedFileItem;
            }

            if (projectItem == null || !projectItem.IsProject || projectItem.IsLocked)
            {
                return;
            }

            _stateMachineClientBusiness.Subscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByFileOpen);

            FileOpenCommand command = new FileOpenCommand();

            // Items with a path are opened from disk. If the file no longer exists, FilePath is
            // left unset on the command.
            if (!string.IsNullOrEmpty(projectItem.FilePath))
            {
                if (File.Exists(projectItem.FilePath))
                {
                    command.FilePath = projectItem.FilePath;
                }
            }
            else
            {
                // Items without a path are treated as cloud projects: a waiting popup is shown
                // while the file is opened on the server. A null result, a Locked status or a
                // Missing status shows an error box; that box also closes the popup and drops the
                // state subscription.
                string title = _textProvider.GetText(DownloadProjectTitle);
                string text = string.Format(_textProvider.GetText(DownloadProjectText), projectItem.Name);

                _infoWaitingPopup.StartWaitingPopUp(title, text, null);
                using (ServerFile serverFile = _serverFileService.Open(new ServerFile(projectItem.ProjectId)))
                {
                    if (serverFile == null)
                    {
                        ShowErrorBoxOnOpenProjekt(OpenProjectUnknownTitle, OpenProjectUnknownText);
                        return;
                    }

                    switch (serverFile.Status)
                    {
                        case FileStatus.Locked:
                            ShowErrorBoxOnOpenProjekt(OpenProjectLockedTitle, OpenProjectLockedText);
                            return;
                            
                        case FileStatus.Missing:
                            ShowErrorBoxOnOpenProjekt(OpenProjectNotFoundTitle, OpenProjectNotFoundText);
                            return;
                    }
                    
                    // Path.GetFileName drops any directory part of the project name, and the
                    // resolved path must still start with the temp root. Example: root
                    // C:\Temp\TiaSelectionProjects\ and name "Plant" give
                    // C:\Temp\TiaSelectionProjects\Plant.tiacloud. A name that resolves elsewhere
                    // shows the unknown-error box instead. FileMode.Create overwrites an earlier
                    // download of the same name.
                    string tempRoot = Path.GetFullPath(GetTiaTemporaryRootPath());
                    string tempFile = Path.GetFullPath(Path.Combine(tempRoot, Path.GetFileName(projectItem.Name + ".tiacloud")));
                    if (!tempFile.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        ShowErrorBoxOnOpenProjekt(OpenProjectUnknownTitle, OpenProjectUnknownText);
                        return;
                    }
                    using (FileStream fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
                    {
                        serverFile.Content.CopyTo(fs);
                    }

                    command.FilePath = tempFile;
                    // Only downloaded cloud copies are flagged to be added to the recent files.
                    command.AddInRecentFiles = true;
                }

                _infoWaitingPopup.StopWaitingPopUp();
            }

            // Listeners are told before the open starts. After the open command runs, the state
            // handler is removed in case it has not already removed itself.
            ProjectOpening?.Invoke();
            command.Execute(null);
            _stateMachineClientBusiness.Unsubscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByFileOpen);
        }

        #endregion

        #region OnProjectCreatedMessage

        /// <summary>
        /// A one-shot handler subscribed by OnBusinessWaitingStateByFileOpen. It selects the newly
        /// created project and asks navigation to move on to the view model registered for the
        /// DeviceOverview module. The "as" cast passes null if that view model has another type.
        /// </summary>
        private void OnProjectCreatedMessage(ProjectCreatedMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            if (null == message.Project)
                throw new LoadSaveException("message has no project");

            _messenger.Unsubscribe<ProjectCreatedMessage>(OnProjectCreatedMessage);

            _stateMachineClientBusiness.Process(new ProjectsSelectedMessage(this, message.Project));
            _messenger.Publish<GoNextTechMessage>(new GoNextTechMessage(this,
                                                                        _navigationManager.GetViewModelForModule(
                                                                                                                 "DeviceOverview") as Cyravex.Base.Windows.Prism.ModuleViewModelBase,
                                                                        null));
        }

        #endregion

        /// <summary>
        /// Reloading is blocked only while the active tab's own load is running; an Unknown tab
        /// always allows it.
        /// </summary>
        private bool OnReloadProjectCommandCanExecute()
        {
            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                    return !LoadingCloudProjects;

                case FileTypes.Local:
                    return !LoadingRecentLocalProjects;

                case FileTypes.Recent:
                    return !LoadingRecentProjects;
                case FileTypes.Unknown:
                    return true;

                default:
                    throw new ArgumentOutOfRangeException(nameof(SelectedProjectType), SelectedProjectType, "Unsupported value of enum type.");
            }
        }

        /// <summary>
        /// The loading flag is checked again because this method is also called directly, from the
        /// unlock action and through share status changes. That check keeps a second load of the
        /// same tab from starting.
        /// </summary>
        private void OnReloadProjectCommandExecute()
        {
            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                    if (LoadingCloudProjects)
                    {
                        break;
                    }

                    DetermineCloudProjectsAsync();
                    break;

                case FileTypes.Local:
                    if (LoadingRecentLocalProjects)
                    {
                        break;
                    }

                    DetermineRecentProjectsAsync();
                    break;

                case FileTypes.Recent:
                    if (LoadingRecentProjects)
                    {
                        break;
                    }

                    DetermineRecentProjectsByAppSettingsAsync();
                    break;

                case FileTypes.Unknown:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(SelectedProjectType), SelectedProjectType, "Unsupported value of enum type.");
            }

            RefreshCommands();
        }

        private bool OnRemoveItemCommandCanExecute()
        {
            return SelectedFileItem != null;
        }

        /// <summary>
        /// Only cloud projects can be removed. The service returns the files it handled: an empty
        /// result means the delete failed, and a Locked or Missing status shows the matching
        /// message. A successful delete reloads the cloud list. On the Cloud tab the error box
        /// reloads the list as well.
        /// </summary>
        private void OnRemoveItemCommandExecute()
        {
            if (SelectedFileItem == null)
            {
                return;
            }

            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                    if (!SelectedFileItem.IsProject)
                    {
                        throw new NotImplementedException("Has not been specified or cloud interface does not support this functionality.");
                    }

                    List<ServerFile> deletedFiles = _serverFileService.Delete(new[] { new ServerFile(SelectedFileItem.ProjectId) }).ToList();
                    if (!deletedFiles.Any())
                    {
                        ShowErrorBoxOnOpenProjekt(RemoveCloudFailedHeader, RemoveCloudFailedText);
                        return;
                    }

                    if (deletedFiles.Any(file => file.Status == FileStatus.Locked))
                    {
                        ShowErrorBoxOnOpenProjekt(OpenProjectLockedTitle, OpenProjectLockedText);
                        return;
                    }

                    if (deletedFiles.Any(file => file.Status == FileStatus.Missing))
                    {
                        ShowErrorBoxOnOpenProjekt(OpenProjectNotFoundTitle, OpenProjectNotFoundText);
                        return;
                    }

                    DetermineCloudProjectsAsync();
                    break;

                // Removing items from the Local or Recent tab does nothing.
                case FileTypes.Local:
                case FileTypes.Recent:
                    return;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool OnRenameCommandCanExecute()
        {
            return !string.IsNullOrEmpty(Rename);
        }

        private void OnRenameCommandExecute()
        {
            if (string.IsNullOrEmpty(Rename))
            {
                return;
            }

            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                case FileTypes.Local:
                case FileTypes.Recent:
                    break;

                case FileTypes.Unknown:
                    throw new ArgumentOutOfRangeException();

                default:
                    throw new ArgumentOutOfRangeException();
            }

            Rename = null;
        }

        private bool OnSaveAsProjectCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Maps the active tab to a preferred target platform for the Save As dialog; Recent and
        /// any other value give Unknown.
        /// </summary>
        private void OnSaveAsProjectCommandExecute()
        {
            ShowLoadSaveCommand command = new ShowLoadSaveCommand { ProjectAction = ProjectActions.SaveAs };
            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                    command.PreferTargetPlattform = TargetPlattform.Cloud;
                    break;
                
                case FileTypes.Local:
                    command.PreferTargetPlattform = TargetPlattform.Local;
                    break;
                
                case FileTypes.Recent:
                    command.PreferTargetPlattform = TargetPlattform.Unknown;
                    break;
                
                default:
                    command.PreferTargetPlattform = TargetPlattform.Unknown;
                    break;
            }
            
            command.Execute(null);
            RefreshCommands();
        }

        /// <summary>
        /// Unsaved changes always enable saving. Without changes, saving is enabled when the active
        /// file's format differs from the tab's platform. Example: active plant.tia on the Cloud
        /// tab gives true, while on the Local tab it gives false. The Recent tab never enables it.
        /// </summary>
        private bool OnSaveProjectCommandCanExecute()
        {
            if (_changeTrackingService.Manager.HasSubjectChanged)
                return true;

            // Check if project is stored in a platfrom specific format.
            string activeTiaProject = _appComponent.FileProperties.ActivTiaFilePath;
            if (string.IsNullOrEmpty(activeTiaProject))
            {
                return false;
            }

            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                    return Path.GetExtension(activeTiaProject) != ".tiacloud";

                case FileTypes.Local:
                    return Path.GetExtension(activeTiaProject) != ".tia";

                case FileTypes.Recent:
                    return false;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(SelectedProjectType), SelectedProjectType, null);
            }
        }

        private void OnSaveProjectCommandExecute()
        {
            // Unlike Save As, the Recent tab leaves PreferTargetPlattform at the command's
            // default.
            ShowLoadSaveCommand command = new ShowLoadSaveCommand { ProjectAction = ProjectActions.Save };
            switch (SelectedProjectType)
            {
                case FileTypes.Cloud:
                    command.PreferTargetPlattform = TargetPlattform.Cloud;
                    break;

                case FileTypes.Local:
                    command.PreferTargetPlattform = TargetPlattform.Local;
                    break;
                
                case FileTypes.Recent:
                    break;
                
                default:
                    command.PreferTargetPlattform = TargetPlattform.Unknown;
                    break;
            }

            command.Execute(null);
            RefreshCommands();
        }

        /// <summary>
        /// Both search directions are enabled only when the text is non-empty and matches at least
        /// one item on the active tab.
        /// </summary>
        private bool OnSearchBackCommandCanExecute()
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                return false;
            }

            return SearchItems(SearchText).Any();
        }

        /// <summary>
        /// Moves to the previous match and wraps around. Example: matches [A, B, C] with A selected
        /// (index 0) selects C. A selection that is not among the matches (index -1) also selects
        /// the last match. Nothing happens without a selection.
        /// </summary>
        private void OnSearchBackCommandExecute()
        {
            if (SelectedFileItem == null)
            {
                return;
            }

            List<ItemViewModel> items = SearchItems(SearchText).ToList();
            int selectedItemIndex = items.IndexOf(SelectedFileItem);
            SelectedFileItem = selectedItemIndex - 1 < 0 ? items.LastOrDefault() : items[selectedItemIndex - 1];
        }

        private bool OnSearchNextCommandCanExecute()
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                return false;
            }

            return SearchItems(SearchText).Any();
        }

        /// <summary>
        /// Moves to the next match and wraps around. Example: [A, B, C] with C selected (index 2)
        /// gives 3 &gt;= 3, so A is selected. A selection that is not among the matches (index -1)
        /// selects index 0, the first match.
        /// </summary>
        private void OnSearchNextCommandExecute()
        {
            if (SelectedFileItem == null)
            {
                return;
            }

            List<ItemViewModel> items = SearchItems(SearchText).ToList();
            int selectedItemIndex = items.IndexOf(SelectedFileItem);
            SelectedFileItem = selectedItemIndex + 1 >= items.Count ? items.FirstOrDefault() : items[selectedItemIndex + 1];
        }
        
        private void OnShareLinkApplied()
        {
            ProjectOpening?.Invoke();
        }

        /// <summary>
        /// Any share status change reloads the active tab and waits for the command to return.
        /// </summary>
        private void OnShareStatusChanged()
        {
            ReloadProjectCommand.Execute().Wait();
        }

        private bool OnUnlockFileCommandCanExecute(ItemViewModel projectItem)
        {
            if (projectItem == null)
            {
                return false;
            }

            return projectItem.IsProject && projectItem.IsLocked;
        }

        /// <summary>
        /// Only cloud projects can be unlocked; other items throw. The user confirms first, and
        /// answering No leaves the file locked. After the unlock, the reload method is called
        /// directly, which skips CanExecute but still respects the loading flag.
        /// </summary>
        private void OnUnlockFileCommandExecute(ItemViewModel projectItem)
        {
            if (projectItem == null)
            {
                return;
            }

            if (!projectItem.IsCloudProject)
            {
                throw new Exception("Files that do not come from the server, can not be unlocked.");
            }

            if (_popupService.ShowMessage(_textProvider.GetText("LoadSave.Cloud.Unlocked.Header"), _textProvider.GetText("LoadSave.Cloud.Unlocked.Text"), PopupButtons.YesNo, PopupIcon.Warning).ResultState == PopupCloseStates.No)
            {
                return;
            }

            _serverFileService.UnlockFile(new[] { new ServerFile(projectItem.ProjectId) });
            OnReloadProjectCommandExecute();
        }

        /// <summary>
        /// Returns true when an item for the active project file was found and selected. With no
        /// active file, or on the first call after a tab was chosen from outside, it returns false
        /// and leaves the selection as it is.
        /// </summary>
        private bool PreSelectProject(FileTypes alloweType, bool setProjectType = true)
        {
            string activProject = _appComponent.FileProperties.ActivTiaFilePath;
            if (string.IsNullOrEmpty(activProject))
            {
                return false;
            }

            if (_isProjectTypeFromOutside)
            {
                _isProjectTypeFromOutside = false;
                return false;
            }

            switch (alloweType)
            {
                case FileTypes.Cloud:
                    if (Path.GetExtension(activProject) != ".tiacloud")
                    {
                        return false;
                    }

                    Solution solution = SolutionHelper.GetSolution(_solutionGraph);
                    if (null == solution)
                    {
                        return false;
                    }

                    // Cloud items are matched by solution Id across the flattened cloud tree.
                    // Setting the tab to Cloud while it is already Cloud returns early, so this
                    // does not start another load.
                    ItemViewModel cloudProject = CloudProjects.SelectMany(GetAllCloudItems)
                                                              .FirstOrDefault(project => project.ProjectId == solution.Id);
                    if (cloudProject == null)
                        return false;

                    if (setProjectType)
                        SelectedProjectType = FileTypes.Cloud;
                    SelectedFileItem = cloudProject;
                    return true;

                case FileTypes.Local:
                    if (Path.GetExtension(activProject) != ".tia")
                    {
                        return false;
                    }

                    // Local items are matched by exact, case-sensitive equality of their path with
                    // the active file path.
                    ItemViewModel localProject = LocalProjects.FirstOrDefault(project => project.FilePath == activProject);
                    if (localProject == null)
                        return false;

                    if (setProjectType)
                        SelectedProjectType = FileTypes.Local;
                    SelectedFileItem = localProject;
                    return true;

                // The Local and then Cloud branches run with setProjectType false, so they only
                // set the selection; the tab is then set to Recent.
                case FileTypes.Recent:
                    if (PreSelectProject(FileTypes.Local, false))
                    {
                        SelectedProjectType = FileTypes.Recent;
                        return true;
                    }

                    if (PreSelectProject(FileTypes.Cloud, false))
                    {
                        SelectedProjectType = FileTypes.Recent;
                        return true;
                    }

                    return false;

                default:
                    throw new ArgumentOutOfRangeException("alloweType", alloweType, null);
            }
        }

        /// <summary>
        /// Raises the tab change notification again so bound views read the current tab once more
        /// after a refresh.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            RaisePropertyChanged(() => SelectedProjectType);
        }

        /// <summary>
        /// The null-conditional calls let this run before the commands are created and after
        /// Dispose has cleared them. Every setter that calls this also keeps ProjectCanBeShared
        /// current.
        /// </summary>
        private void RefreshCommands()
        {
            RemoveItemCommand?.RaiseCanExecuteChanged();
            SearchNextCommand?.RaiseCanExecuteChanged();
            SearchBackCommand?.RaiseCanExecuteChanged();
            RenameCommand?.RaiseCanExecuteChanged();
            NewCloudFolderCommand?.RaiseCanExecuteChanged();
            OpenProjectCommand?.RaiseCanExecuteChanged();
            UnlockFileCommand?.RaiseCanExecuteChanged();
            BrowseLocalCommand?.RaiseCanExecuteChanged();
            NewProjectCommand?.RaiseCanExecuteChanged();
            SaveProjectCommand?.RaiseCanExecuteChanged();
            SaveAsProjectCommand?.RaiseCanExecuteChanged();
            ReloadProjectCommand?.RaiseCanExecuteChanged();

            ProjectCanBeShared = GetProjectCanBeShared();
        }

        private void RegistCommands()
        {
            RemoveItemCommand = new DelegateCommand(OnRemoveItemCommandExecute, OnRemoveItemCommandCanExecute);
            SearchNextCommand = new DelegateCommand(OnSearchNextCommandExecute, OnSearchNextCommandCanExecute);
            SearchBackCommand = new DelegateCommand(OnSearchBackCommandExecute, OnSearchBackCommandCanExecute);
            RenameCommand = new DelegateCommand(OnRenameCommandExecute, OnRenameCommandCanExecute);
            NewCloudFolderCommand = new DelegateCommand(OnNewCloudFolderCommandExecute, OnNewCloudFolderCommandCanExecute);
            OpenProjectCommand = new DelegateCommand<ItemViewModel>(OnOpenProjectCommandExecute, OnOpenProjectCommandCanExecute);
            UnlockFileCommand = new DelegateCommand<ItemViewModel>(OnUnlockFileCommandExecute, OnUnlockFileCommandCanExecute);
            BrowseLocalCommand = new DelegateCommand(OnBrowseLocalCommandExecute, OnBrowseLocalCommandCanExecute);

            NewProjectCommand = new DelegateCommand(OnNewProjectCommandExecute, OnNewProjectCommandCanExecute);
            SaveProjectCommand = new DelegateCommand(OnSaveProjectCommandExecute, OnSaveProjectCommandCanExecute);
            SaveAsProjectCommand = new DelegateCommand(OnSaveAsProjectCommandExecute, OnSaveAsProjectCommandCanExecute);
            ReloadProjectCommand = new DelegateCommand(OnReloadProjectCommandExecute, OnReloadProjectCommandCanExecute);
        }

        /// <summary>
        /// Clears every cloud status flag when leaving for the Local tab. Setting
        /// LoadingCloudProjects also refreshes the commands, and NoInternet is raised so bindings
        /// check the connection again.
        /// </summary>
        private void ResetCloudInfos()
        {
            IsCloudLogout = false;
            HasCloudConnectionExcpetion = false;
            LoadingCloudProjects = false;

            RaisePropertyChanged(() => NoInternet);
        }

        /// <summary>
        /// Case-insensitive substring match over the flattened cloud tree; a null search text
        /// counts as empty and matches every named item. Example: "pl" matches "Plant01".
        /// </summary>
        private IEnumerable<ItemViewModel> SearchCloudItems(string searchText)
        {
            return CloudProjects.SelectMany(GetAllCloudItems).Where(item => !string.IsNullOrEmpty(item?.Name) && item.Name.ToLower().Contains((searchText ?? string.Empty).ToLower()));
        }

        /// <summary>
        /// Results are materialised into lists, so callers can index them and call IndexOf. An
        /// Unknown tab throws.
        /// </summary>
        private IEnumerable<ItemViewModel> SearchItems(string searchText)
        {
            switch (SelectedProjectType)
            {
                case FileTypes.Local:
                    return SearchLocalItems(searchText).ToList();

                case FileTypes.Cloud:
                    return SearchCloudItems(searchText).ToList();

                case FileTypes.Recent:
                    return SearchRecentItems(searchText).ToList();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IEnumerable<ItemViewModel> SearchLocalItems(string searchText)
        {
            return LocalProjects.Where(item => !string.IsNullOrEmpty(item?.Name) && item.Name.ToLower().Contains((searchText ?? string.Empty).ToLower()));
        }

        private IEnumerable<ItemViewModel> SearchRecentItems(string searchText)
        {
            return RecentProjects.Where(item => !string.IsNullOrEmpty(item?.Name) && item.Name.ToLower().Contains((searchText ?? string.Empty).ToLower()));
        }

        /// <summary>
        /// Shared by open and remove failures. It drops the open-state subscription so a failed
        /// open does not react to a later waiting state, and it closes the waiting popup before the
        /// message. On the Cloud tab it then reloads the list so the server's current status is
        /// shown.
        /// </summary>
        private void ShowErrorBoxOnOpenProjekt(string titleId, string contentId)
        {
            _stateMachineClientBusiness.Unsubscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByFileOpen);
            _infoWaitingPopup.StopWaitingPopUp();

            _popupService.ShowMessage(_textProvider.GetText(titleId), _textProvider.GetText(contentId), PopupButtons.Ok, PopupIcon.Warning);
            if (SelectedProjectType == FileTypes.Cloud)
                DetermineCloudProjectsAsync();
        }

        private void UnregistCommands()
        {
            RemoveItemCommand = null;
            SearchNextCommand = null;
            SearchBackCommand = null;
            RenameCommand = null;
            NewCloudFolderCommand = null;
            OpenProjectCommand = null;
            UnlockFileCommand = null;
            BrowseLocalCommand = null;
            NewProjectCommand = null;
            SaveProjectCommand = null;
            SaveAsProjectCommand = null;
            ReloadProjectCommand = null;
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised just before a project is opened and when a share link is applied; Dispose clears
        /// all listeners.
        /// </summary>
        public event Action ProjectOpening;

        #endregion

        #region Fields

        /// <summary>
        /// These constants are text ids resolved through the text provider, not display text.
        /// </summary>
        private const string DownloadProjectTitle = "LoadSave.Cloud.Download.Title";
        private const string DownloadProjectText = "LoadSave.Cloud.Download.Text";
        internal const string LocalTiaFileFormat = "AppComponent.TiaFile";

        private const string RemoveCloudFailedHeader = "LoadSave.Cloud.RemoveFailed.Header";
        private const string RemoveCloudFailedText = "LoadSave.Cloud.RemoveFailed.Text";

        /// <summary>
        /// The trailing backslash makes the temp root end with a separator, which the prefix check
        /// in OnOpenProjectCommandExecute depends on.
        /// </summary>
        private const string CloudTempFolder = @"TiaSelectionProjects\";

        private const string OpenProjectLockedTitle = "LoadSave.Cloud.OpenError.Locked.Title";
        private const string OpenProjectLockedText = "LoadSave.Cloud.OpenError.Locked.Text";

        private const string OpenProjectNotFoundTitle = "LoadSave.Cloud.OpenError.NotFound.Title";
        private const string OpenProjectNotFoundText = "LoadSave.Cloud.OpenError.NotFound.Text";

        private const string OpenProjectUnknownTitle = "LoadSave.Cloud.OpenError.Unknown.Title";
        private const string OpenProjectUnknownText = "LoadSave.Cloud.OpenError.Unknown.Text";

        private IAppComponent _appComponent;
        private IAppSettings _appSettings;
        private IApplicationTerminationService _appTerminationService;
        private ICacheAppComponent _cacheAppComponent;
        private IChangeTrackingService _changeTrackingService;

        private ICloudNotificationService _cloudNotificationService;

        private ObservableCollection<ItemViewModel> _cloudProjects;
        private ICommercialService _commercialService;
        private IDialogService _dialogService;

        private IEditionsService _editionsService;
        private bool _hasCloudConnectionExcpetion;

        private IInfoWaitingPopUpService _infoWaitingPopup;
        private bool _isCloudLogout;
        /// <summary>
        /// Set when the constructor receives a tab. It is cleared by the first PreSelectProject
        /// call that gets past the active-file check.
        /// </summary>
        private bool _isProjectTypeFromOutside;
        private bool _loadingCloudProjects;
        private bool _loadingRecentLocalProjects;
        private bool _loadingRecentProjects;

        private ILocaleAppComponent _localeAppComponent;
        private ObservableCollection<ItemViewModel> _localProjects;
        private ILogger _logger;
        private IMallLoginPresenter _loginPresenter;

        private IMessenger _messenger;
        private INavigationManager _navigationManager;
        private string _newFolderName;

        private IPopupService _popupService;
        private bool _projectCanBeShared;
        private string _projectName;
        private ObservableCollection<ItemViewModel> _recentProjects;

        private string _rename;
        private string _searchText;
        private ItemViewModel _selectedFileItem;
        /// <summary>
        /// Starting at Unknown ensures that the first tab assignment in InitContent is not skipped
        /// by the setter's equality check, since ProjectTypes always starts with Recent.
        /// </summary>
        private FileTypes _selectedProjectType = FileTypes.Unknown;
        private IServerFileService _serverFileService;
        private IShareProjectPresenter _shareProjectPresenter;

        private ISolutionGraph _solutionGraph;
        private IStateMachineClientBusiness _stateMachineClientBusiness;
        private IStatisticsService _statisticService;

        /// <summary>
        /// The UI scheduler captured in InitContent; every load continuation runs on it, so
        /// collections and bound properties change only on that thread.
        /// </summary>
        private TaskScheduler _taskScheduler;

        private ITextProvider<string> _textProvider;

        #endregion
    }
}
