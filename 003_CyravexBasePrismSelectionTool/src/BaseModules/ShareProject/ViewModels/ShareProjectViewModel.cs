/*
 * Backs the modal share-project popup. It loads the current sharing state of the project, either
 * the one given by explicit id or the current solution, from the server file service, and lets the
 * user switch plain sharing or collaborative working on and off, edit restrictions, copy the link
 * and apply a link received from someone else. _currentSharingInfo is the single piece of state:
 * links, button texts and active flags are all derived from it, and RefreshSharingInfos
 * re-announces them and re-evaluates commands after each change. Applying a link validates it,
 * downloads the project to a temp file, opens it and then selects or creates a project. Services
 * not passed in are resolved lazily from the service locator.
 */
using System;
using System.IO;
using System.Web;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Views;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Base.Locale;
using Cyravex.Text;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Microsoft.Practices.Prism.Commands;
using BasePopupViewModel = Cyravex.Windows.Prism.Popup.BasePopupViewModel;
using PopupCloseStates = Cyravex.Windows.Prism.Popup.PopupCloseStates;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.ViewModels
{
    internal class ShareProjectViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Subfolder of the system temp path into which received projects are written before they
        /// are opened.
        /// </summary>
        public const string CloudTempFolder = "TiaSelectionProjects\\";
        private string _linkToApply;
        private readonly IAppComponent _appComponent;
        private readonly ICommercialService _commercialService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ITextProvider<string> _textProvider;
        private IClipboard _clipboard;

        /// <summary>
        /// Null means the project is not shared. CollaborativeWorking decides whether ShareUrl
        /// appears as CollaborativeLink or as SharedLink.
        /// </summary>
        private ServerSharingInfo _currentSharingInfo;
        private string _explicitProjectIdToShare;
        private ILogger _logger;
        private IMallLoginPresenter _loginPresenter;
        private IMessenger _messenger;
        private INavigationManager _navigationManager;
        private IPopupService _popupService;
        private IServerFileService _serverFileService;
        private ISolutionGraph _solutionGraph;
        private IStateMachineClientBusiness _stateMachineClientBusiness;

        public ShareProjectViewModel(ITextProvider<string> textProvider, ICommercialService commercialService,
            ILocaleAppComponent localeAppComponent, IAppComponent appComponent, IClipboard clipboard,
            string explicitProjectIdToShare)
        {
            _textProvider = textProvider;
            _commercialService = commercialService;
            _localeAppComponent = localeAppComponent;
            _explicitProjectIdToShare = explicitProjectIdToShare;
            _appComponent = appComponent;
            _clipboard = clipboard;
            DefineServices();
            CreateCommands();

            // The presenter is obtained after DefineServices, and the property change is raised so
            // bindings created earlier pick it up.
            _loginPresenter = MallLoginFactory.GetMallLoginPresenter();
            RaisePropertyChanged(() => LoginPresenter);

            // Runs last because it needs the commercial service and the explicit id, both set
            // above.
            InitExistingSharingInformation();
        }

        /// <summary>
        /// With SharedLink null or empty the button offers activation; with a link present it
        /// offers deactivation.
        /// </summary>
        public string ActivateSharingButtonText => string.IsNullOrEmpty(SharedLink)
            ? _textProvider.GetText("Solutions.ShareProject.Activate")
            : _textProvider.GetText("Solutions.ShareProject.Deactivate");

        public string ActivateCollaborativeWorkingButtonText => string.IsNullOrEmpty(CollaborativeLink)
            ? _textProvider.GetText("Solutions.ShareProject.Activate")
            : _textProvider.GetText("Solutions.ShareProject.Deactivate");

        /// <summary>
        /// At most one of the two links is non-null. For example, info with CollaborativeWorking
        /// true and ShareUrl "u" gives CollaborativeLink "u" and SharedLink null.
        /// </summary>
        public string CollaborativeLink => _currentSharingInfo == null || !_currentSharingInfo.CollaborativeWorking ? null : _currentSharingInfo.ShareUrl;

        public string SharedLink => _currentSharingInfo == null || _currentSharingInfo.CollaborativeWorking ? null : _currentSharingInfo.ShareUrl;

        public DelegateCommand ActivateSharingCommand { get; set; }

        public DelegateCommand ActivateCollaborativeWorkingCommand { get; set; }

        public DelegateCommand ApplySharingLinkCommand { get; set; }

        public DelegateCommand ShowRestrictionSettingsCommand { get; set; }

        public DelegateCommand CopyLinkToClipboardCommand { get; set; }

        /// <summary>
        /// Recomputed on each read from the explicit id and the active file path.
        /// </summary>
        public bool IsCurrentProjectCloudProject => CurrentProjectIsCloudProject();

        public bool IsLoggedIn => _commercialService.IsConnected();

        public string LinkToApply
        {
            get => _linkToApply;
            set
            {
                _linkToApply = value;
                RaisePropertyChanged(() => LinkToApply);
            }
        }

        public IMallLoginPresenter LoginPresenter => _loginPresenter;

        public bool CollaborativeIsActive => !string.IsNullOrEmpty(CollaborativeLink);

        public bool SharingIsActive => !string.IsNullOrEmpty(SharedLink);

        /// <summary>
        /// Each service is resolved on first use and kept afterwards; ServiceLocator.Current must
        /// be available by then.
        /// </summary>
        private IMessenger Messenger =>
            _messenger ?? (_messenger = ServiceLocator.Current.GetInstance<IMessenger>());

        private INavigationManager NavigationManager =>
            _navigationManager ?? (_navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>());

        public IPopupService PopupService =>
            _popupService ?? (_popupService = ServiceLocator.Current.GetInstance<IPopupService>());

        public IServerFileService ServerFileService =>
            _serverFileService ?? (_serverFileService = ServiceLocator.Current.GetInstance<IServerFileService>());

        public ISolutionGraph SolutionGraph =>
            _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>());


        private IStateMachineClientBusiness StateMachineClientBusiness =>
            _stateMachineClientBusiness ??
            (_stateMachineClientBusiness =
                ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>());

        public event Action ShareLinkApplied;

        public event Action ShareStatusChanged;

        private void CreateCommands()
        {
            ActivateSharingCommand = new DelegateCommand(OnActivateSharingCommandExecute, OnActivateSharingCommandCanExecute);
            ActivateCollaborativeWorkingCommand = new DelegateCommand(OnActivateCollaborativeWorkingCommandExecute, OnActivateCollaborativeWorkingCommandCanExecute);
            ApplySharingLinkCommand = new DelegateCommand(OnApplySharingLinkCommandExecute, OnApplySharingLinkCommandCanExecute);

            ShowRestrictionSettingsCommand = new DelegateCommand(OnShowRestrictionSettingsExecute, OnShowRestrictionSettingsCanExecute);

            CopyLinkToClipboardCommand = new DelegateCommand(OnCopyLinkToClipboardExecute, OnCopyLinkToClipboardCanExecute);
        }

        /// <summary>
        /// An explicit id always counts as a cloud project. Otherwise the active file's extension
        /// must equal ".tiacloud" exactly; the comparison is case-sensitive, so "a.TIACLOUD" yields
        /// false.
        /// </summary>
        private bool CurrentProjectIsCloudProject()
        {
            if (!string.IsNullOrEmpty(_explicitProjectIdToShare))
                return true;

            if (!string.IsNullOrEmpty(_appComponent?.FileProperties?.ActivTiaFilePath))
            {
                var extension = Path.GetExtension(_appComponent.FileProperties.ActivTiaFilePath);
                if (extension == ".tiacloud")
                    return true;
            }

            return false;
        }

        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            // With no service locator there is no logger and no connection handler.
            if (null == serviceLocator) return;
            _logger = serviceLocator.GetInstance<ILogger>();
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;
        }

        public override void Dispose()
        {
            // Only the two activation commands and the apply command are cleared; the login
            // presenter created in the constructor is disposed here.
            base.Dispose();
            
            ActivateCollaborativeWorkingCommand = null;
            ActivateSharingCommand = null;
            ApplySharingLinkCommand = null;
            _explicitProjectIdToShare = null;
            _loginPresenter?.Dispose();
        }

        private string GetProjectIdToUse()
        {
            // An explicit id wins. Otherwise the current solution's id is used, and the result is
            // null when the graph or the solution is missing.
            if (!string.IsNullOrEmpty(_explicitProjectIdToShare))
                return _explicitProjectIdToShare;

            var solutionGraph = SolutionGraph;
            if (null == solutionGraph)
                return null;

            var solution = solutionGraph.GetSolution();
            return solution?.Id;
        }

        private string GetProjectNameToUse()
        {
            // An explicit id yields an empty name, so the current solution's name is never
            // attached to a project that was given by id.
            if (!string.IsNullOrEmpty(_explicitProjectIdToShare))
                return string.Empty;

            return SolutionGraph?.GetSolution()?.Name;
        }

        private void InitExistingSharingInformation()
        {
            // When sharing cannot apply, the state is cleared and the UI is still refreshed, so it
            // shows sharing as inactive.
            if (!IsLoggedIn || string.IsNullOrEmpty(GetProjectIdToUse()) || !CurrentProjectIsCloudProject())
            {
                _currentSharingInfo = null;
                RefreshSharingInfos();
                return;
            }

            var serverFile = new ServerFile(GetProjectIdToUse()) { Name = GetProjectNameToUse() };
            // The server's answer, which may be null, becomes the state that every link and flag
            // is derived from.
            _currentSharingInfo = ServerFileService.SharingGetExistingInformation(serverFile);

            RefreshSharingInfos();
        }

        private bool OnActivateCollaborativeWorkingCommandCanExecute()
        {
            if (!IsLoggedIn || string.IsNullOrEmpty(GetProjectIdToUse()) || !CurrentProjectIsCloudProject())
                return false;

            // Allowed when nothing is shared yet or the existing share is collaborative. Example:
            // plain sharing with SharedId "x" disables this command while the sharing command
            // stays enabled so it can be switched off.
            return string.IsNullOrEmpty(_currentSharingInfo?.SharedId) || _currentSharingInfo.CollaborativeWorking;
        }

        private void OnActivateCollaborativeWorkingCommandExecute()
        {
            if (string.IsNullOrEmpty(GetProjectIdToUse()))
                return;

            var serverFile = new ServerFile(GetProjectIdToUse()) { Name = GetProjectNameToUse() };

            // Acts as a toggle: existing info is deactivated on the server and cleared; otherwise
            // collaborative sharing is activated with true.
            if (_currentSharingInfo != null)
            {
                ServerFileService.SharingDeactivate(serverFile);
                _currentSharingInfo = null;
            }
            else
            {
                var sharingInfo = ServerFileService.SharingActivate(serverFile, true);
                _currentSharingInfo = sharingInfo;
            }

            RefreshSharingInfos();
            // MasterViewModel forwards this event to its own subscribers.
            ShareStatusChanged?.Invoke();
        }

        private bool OnActivateSharingCommandCanExecute()
        {
            if (!IsLoggedIn || string.IsNullOrEmpty(GetProjectIdToUse()) || !CurrentProjectIsCloudProject())
                return false;

            // The mirror of the collaborative check: allowed when nothing is shared or the
            // existing share is not collaborative.
            return string.IsNullOrEmpty(_currentSharingInfo?.SharedId) || !_currentSharingInfo.CollaborativeWorking;

        }

        private void OnActivateSharingCommandExecute()
        {
            if (string.IsNullOrEmpty(GetProjectIdToUse()))
                return;

            var serverFile = new ServerFile(GetProjectIdToUse()) {Name = GetProjectNameToUse()};

            if (_currentSharingInfo != null)
            {
                ServerFileService.SharingDeactivate(serverFile);
                _currentSharingInfo = null;
            }
            else
            {
                // The false argument activates plain sharing, not collaborative working.
                var sharingInfo = ServerFileService.SharingActivate(serverFile, false);
                _currentSharingInfo = sharingInfo;
            }

            RefreshSharingInfos();
            ShareStatusChanged?.Invoke();
        }

        /// <summary>
        /// Applying a link only needs a mall connection; no current project is required.
        /// </summary>
        private bool OnApplySharingLinkCommandCanExecute() => IsLoggedIn;

        private void OnApplySharingLinkCommandExecute()
        {
            // An empty input does nothing, with no message.
            if (string.IsNullOrEmpty(LinkToApply))
                return;

            var shareId = string.Empty;

            // step 1: get id from share link
            try
            {
                // Takes the shareId query value; a link whose query contains shareId=abc yields
                // "abc". A string that is not an absolute URI throws and ends in the invalid-link
                // message.
                shareId = HttpUtility.ParseQueryString(new Uri(LinkToApply).Query).Get("shareId");
            }
            catch (Exception exc)
            {
                _logger.Info($"Link could not be parsed: {LinkToApply}", exc);

                PopupService.ShowMessage(_textProvider.GetText("ShareProject.Receive.LinkInvalid.Header"),
                    _textProvider.GetText("ShareProject.Receive.LinkInvalid"), PopupButtons.Ok,
                    PopupIcon.Warning);
            }

            // Reached both after a parse failure, whose message is already shown, and when the
            // parameter is missing, which returns without a message.
            if (string.IsNullOrEmpty(shareId))
                return;

            // The share id itself is used as the server file id for the lookup.
            var sharingInfo = ServerFileService.SharingGetExistingInformation(new ServerFile(shareId));

            if (sharingInfo == null)
            {
                PopupService.ShowMessage(_textProvider.GetText("ShareProject.Receive.LinkInvalid.Header"),
                    _textProvider.GetText("ShareProject.Receive.LinkInvalid"), PopupButtons.Ok,
                    PopupIcon.Warning);
                return;
            }

            // ExpireDate is nullable, and GetValueOrDefault turns null into 0, hence the extra
            // null test: null passes, 0 or less counts as expired, and 5 passes.
            if (sharingInfo.ExpireDate.GetValueOrDefault() <= 0 && sharingInfo.ExpireDate != null)
            {
                PopupService.ShowMessage(_textProvider.GetText("ShareProject.Receive.LinkExpired.Header"),
                    _textProvider.GetText("ShareProject.Receive.LinkExpired"), PopupButtons.Ok,
                    PopupIcon.Warning);
                return;
            }

            // Cancelling the prompt aborts. An empty password leaves sharingInfo.Password as it
            // was.
            if (sharingInfo.HasPassword)
            {
                var passwordPromptViewModel = new PasswordPromptViewModel(sharingInfo);
                var result = PopupService.ShowModal<PasswordPromptPopup>(passwordPromptViewModel);
                if (result.ResultState != PopupCloseStates.OkButtonClicked && result.ResultState != PopupCloseStates.Ok)
                    return;

                if (!string.IsNullOrEmpty(passwordPromptViewModel.Password))
                    sharingInfo.Password = passwordPromptViewModel.Password;
            }

            var resolvedServerFile = ServerFileService.SharingApplyAndReceive(sharingInfo);

            // For password-protected shares, NotAccessible or NotAuthorized is reported as a wrong
            // password rather than as an invalid link.
            if (sharingInfo.HasPassword && (resolvedServerFile?.Status == FileStatus.NotAccessible || resolvedServerFile?.Status == FileStatus.NotAuthorized))
            {
                PopupService.ShowMessage(_textProvider.GetText("ShareProject.Receive.InvalidPassword.Header"),
                    _textProvider.GetText("ShareProject.Receive.InvalidPassword"), PopupButtons.Ok,
                    PopupIcon.Warning);
                return;
            }

            // A locked or in-use project is reported with its name filled into the text, and it is
            // not opened.
            if (resolvedServerFile != null && (resolvedServerFile.Status == FileStatus.Locked || resolvedServerFile.Status == FileStatus.InUse))
            {
                var message = string.Format(_textProvider.GetText(
                    "ShareProject.Receive.CollaborativeObjectAddedButLockedTextId"), resolvedServerFile.Name);

                PopupService.ShowMessage(_textProvider.GetText("Locked.Solution"), message, PopupButtons.Ok,
                    PopupIcon.Warning);

                return;
            }

            // A missing result, a not-existing or not-found status, or missing content all count
            // as an invalid link.
            if (resolvedServerFile == null ||
                resolvedServerFile.Status == FileStatus.NotExisting || resolvedServerFile.Status == FileStatus.NotFound ||
                resolvedServerFile.Content == null)
            {
                PopupService.ShowMessage(_textProvider.GetText("ShareProject.Receive.LinkInvalid.Header"),
                    _textProvider.GetText("ShareProject.Receive.LinkInvalid"), PopupButtons.Ok,
                    PopupIcon.Warning);
                return;
            }

            var fileOpenCommand = new FileOpenCommand();
            // The handler is subscribed before the file is opened so that the waiting state
            // reached while opening triggers project selection.
            StateMachineClientBusiness.Subscribe<BusinessWaitingForInputState>(
                OnBusinessWaitingStateByFileOpen);

            if (resolvedServerFile.Content == null)
                return;

            // Path.GetFileName keeps only the last segment of the server name, so "a\b" becomes
            // "b.tiacloud"; FileMode.Create overwrites an earlier download with the same name.
            var file = Path.Combine(Path.GetTempPath(), CloudTempFolder,
                Path.GetFileName(resolvedServerFile.Name + ".tiacloud"));
            using (var filestream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                resolvedServerFile.Content.CopyTo(filestream);
            }

            fileOpenCommand.FilePath = file;
            fileOpenCommand.AddInRecentFiles = true;
            fileOpenCommand.Execute(null);

            // Unsubscribing again covers the case where opening never reached the waiting state;
            // otherwise the handler has already removed itself.
            StateMachineClientBusiness.Unsubscribe<BusinessWaitingForInputState>(
                OnBusinessWaitingStateByFileOpen);

            // The popup closes before ShareLinkApplied is raised, so MasterViewModel's subscribers
            // are notified after the project was opened.
            ClosePopup(PopupCloseStates.ClosedByViewModel, null);
            ShareLinkApplied?.Invoke();
        }

        private void OnBusinessWaitingStateByFileOpen(BusinessWaitingForInputState state)
        {
            // One-shot handler: it removes itself first so later waiting states are ignored.
            StateMachineClientBusiness.Unsubscribe<BusinessWaitingForInputState>(OnBusinessWaitingStateByFileOpen);

            // The default project of the opened solution is selected when there is one. Otherwise
            // a project is created, and OnProjectCreatedMessage completes the selection.
            var projectToUse = SolutionHelper.GetDefaultProject(SolutionGraph);
            if (projectToUse != null)
            {
                StateMachineClientBusiness.Process(new ProjectsSelectedMessage(this, projectToUse));
            }
            else
            {
                Messenger.Subscribe<ProjectCreatedMessage>(OnProjectCreatedMessage);
                var createProjectCommand = new CreateProjectCommand();
                createProjectCommand.Execute(SolutionGraph.GetSolution());
            }
        }

        private bool OnCopyLinkToClipboardCanExecute()
        {
            // Enabled while either link exists.
            return !string.IsNullOrEmpty(SharedLink) ||
                   !string.IsNullOrEmpty(CollaborativeLink);
        }

        private void OnCopyLinkToClipboardExecute()
        {
            // At most one link is non-null, so this copies whichever sharing kind is active.
            _clipboard.SetData(ClipboardFormat.Text, SharedLink ?? CollaborativeLink);
        }

        private void OnMallConnectionChanged()
        {
            // Only login-dependent bindings and commands are refreshed; sharing info is not
            // reloaded after reconnecting.
            RaisePropertyChanged(() => IsLoggedIn);
            RaisePropertyChanged(() => LoginPresenter);
            RefreshCommands();
        }

        private void OnProjectCreatedMessage(ProjectCreatedMessage message)
        {
            // One-shot as well: it selects the new project, then publishes navigation to the
            // "DeviceOverview" module's view model.
            Messenger.Unsubscribe<ProjectCreatedMessage>(OnProjectCreatedMessage);
            StateMachineClientBusiness.Process(new ProjectsSelectedMessage(this, message.Project));
            Messenger.Publish(new GoNextTechMessage(this, (ModuleViewModelBase)NavigationManager.GetViewModelForModule("DeviceOverview"), null));
        }

        private bool OnShowRestrictionSettingsCanExecute()
        {
            return !string.IsNullOrEmpty(SharedLink) || !string.IsNullOrEmpty(CollaborativeLink);
        }

        private void OnShowRestrictionSettingsExecute()
        {
            // The restrictions dialog works on the current info; only OK or OkButtonClicked
            // applies its result, which replaces the state and is sent through SharingModify.
            var dataContext = new SharingRestrictionsViewModel(_currentSharingInfo);
            var result = PopupService.ShowModal<SharingRestrictionsPopup>(dataContext);
            if (result.ResultState != PopupCloseStates.OkButtonClicked && result.ResultState != PopupCloseStates.Ok)
                return;

            _currentSharingInfo = dataContext.SharingInfo;
            ServerFileService.SharingModify(_currentSharingInfo);
            RefreshSharingInfos();
        }

        protected override void RefreshCommands()
        {
            // The base refresh runs first, then every command of this popup is re-evaluated, with
            // null checks because Dispose clears some commands.
            base.RefreshCommands();
            ActivateSharingCommand?.RaiseCanExecuteChanged();
            ActivateCollaborativeWorkingCommand?.RaiseCanExecuteChanged();
            ApplySharingLinkCommand?.RaiseCanExecuteChanged();
            ShowRestrictionSettingsCommand?.RaiseCanExecuteChanged();
            CopyLinkToClipboardCommand?.RaiseCanExecuteChanged();
        }

        private void RefreshSharingInfos()
        {
            // Every property derived from _currentSharingInfo is announced here, so any change to
            // that field must be followed by this call.
            RaisePropertyChanged(() => SharedLink);
            RaisePropertyChanged(() => CollaborativeLink);
            RaisePropertyChanged(() => CollaborativeIsActive);
            RaisePropertyChanged(() => SharingIsActive);
            RaisePropertyChanged(() => ActivateCollaborativeWorkingButtonText);
            RaisePropertyChanged(() => ActivateSharingButtonText);
            RefreshCommands();
        }
    }
}
