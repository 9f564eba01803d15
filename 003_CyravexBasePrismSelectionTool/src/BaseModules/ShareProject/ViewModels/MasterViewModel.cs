/*
 * Serves as the entry point for sharing projects: it resolves its services from the service
 * locator, exposes a command that opens the share-project popup modally, and forwards that popup's
 * share-status and link-applied events to its own subscribers. Services must be resolved before
 * InitShareProjectMask subscribes to text changes, application termination and mall connection
 * changes. Login state is re-announced as IsLoggedIn on initialization, on connection changes, on
 * text changes and on Refresh. Dispose detaches these subscriptions and releases the command. An
 * id set through SetOptionalSolutionToShare is passed to every popup opened after it.
 */
using System;
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Views;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Base.Locale;
using Cyravex.Text;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using GlobalConstants = Cyravex.Business.GlobalConstants;

using Cyravex.Windows.Threading;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.ViewModels
{
    public class MasterViewModel : ViewModelBase, IShareProjectPresenter
    {
        private const string LoginTextId = "PortView.Project.SendAndReceive";
        private IAppComponent _appComponent;
        private ICacheAppComponent _cacheAppComponent;
        private IClipboard _clipboard;
        private ICommercialService _commercialService;
        /// <summary>
        /// Passed to each popup; while null or empty, the popup falls back to the id of the
        /// solution graph's current solution.
        /// </summary>
        private string _explicitProjectIdToShare;
        private ILocaleAppComponent _localeAppComponent;
        private IPopupService _popupService;
        private IStatisticsService _statisticsService;
        /// <summary>
        /// Created and subscribed in InitShareProjectMask; Dispose unsubscribes it and clears it,
        /// which is why OnApplicationTermination tolerates null.
        /// </summary>
        private IApplicationTerminationObserver _terminationObserver;
        private IApplicationTerminationService _terminationService;
        private ITextProvider<string> _textProvider;

        /// <summary>
        /// The order is required: DefineServices fills the fields that InitShareProjectMask
        /// subscribes to, and the command must exist before any connection change tries to refresh
        /// it.
        /// </summary>
        public MasterViewModel(ShareProjectMetaInfos shareProjectMetaInfos)
        {
            ShareProjectMetaInfo = shareProjectMetaInfos;
            DefineServices();
            OpenShareProjectCommand = new DelegateCommand(OnOpenShareProjectCommandExecute, OnOpenShareProjectCommandCanExecute);

            InitShareProjectMask();
        }

        /// <summary>
        /// Queried from the commercial service on every read and never cached, so bindings only see
        /// a new value when CheckLoginState raises PropertyChanged.
        /// </summary>
        public bool IsLoggedIn => _commercialService.IsConnected();

        public DelegateCommand OpenShareProjectCommand { get; private set; }

        public ShareProjectMetaInfos ShareProjectMetaInfo { get; set; }

        /// <summary>
        /// A mode other than these two leaves both flags false.
        /// </summary>
        public bool ShowAsIconButton =>
            ShareProjectMetaInfo.VisualizationMode == ShareProjectConstants.VisualizationMode.IconButton;

        public bool ShowAsIconButtonWithText =>
            ShareProjectMetaInfo.VisualizationMode == ShareProjectConstants.VisualizationMode.IconButtonWithText;

        /// <summary>
        /// Raised only by forwarding from the popup view model while it is shown.
        /// </summary>
        public event Action ShareLinkApplied;
        
        public event Action ShareStatusChanged;

        /// <summary>
        /// Callback method to check in every mask if the mall is logged in
        /// </summary>
        public void CheckLoginState()
        {
            RaisePropertyChanged(() => IsLoggedIn);
        }

        private void DefineServices()
        {
            // With no service locator every service field stays null.
            var serviceLocator = ServiceLocator.Current;
            if (null == serviceLocator) 
                return;
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            _appComponent = serviceLocator.GetInstance<IAppComponent>();
            _clipboard = serviceLocator.GetInstance<IClipboard>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            // InitShareProjectMask removes this handler before subscribing it again, so it stays
            // attached once and Dispose removes it.
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;
            _terminationService = serviceLocator.GetInstance<IApplicationTerminationService>();
            _statisticsService = serviceLocator.GetInstance<IStatisticsService>();
            _cacheAppComponent = serviceLocator.GetInstance<ICacheAppComponent>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _popupService = serviceLocator.GetInstance<IPopupService>();
        }

        public override void Dispose()
        {
            // Detaching only the handlers whose sources were resolved keeps Dispose from failing
            // when DefineServices returned early.
            base.Dispose();
            
            if(_commercialService != null) 
                _commercialService.MallConnectionChanged -= OnMallConnectionChanged;
            if(_textProvider != null) 
                _textProvider.TextChanged -= OnTextChanged;
            // Both the service and the observer are needed to unsubscribe; the observer is then
            // cleared so a late termination notification does nothing.
            if (_terminationService != null && _terminationObserver != null) 
            {
                _terminationService.Unsubscribe(_terminationObserver);
                _terminationObserver = null;
            }

            _explicitProjectIdToShare = null;
            // OnMallConnectionChanged uses a null-conditional call, so a connection change
            // arriving after Dispose does not fail on the cleared command.
            OpenShareProjectCommand = null;
        }

        private void InitShareProjectMask()
        {
            _textProvider.TextChanged += OnTextChanged;
            // The observer is created per instance; the value 99 and the asynchronous call mode
            // are handed to the termination service as they stand.
            _terminationObserver = _terminationService.CreateObserver();
            _terminationObserver.PublisherNotification += OnApplicationTermination;
            _terminationService.Subscribe(_terminationObserver, 99, AsynchronousPublisher.CallMode.Asynchronous);

            _commercialService.MallConnectionChanged -= OnMallConnectionChanged;
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;

            CheckLoginState();
        }

        private void OnApplicationTermination() 
        {
            // Answers the termination notification by calling Terminate(true) on the observer, if
            // it is still set.
            _terminationObserver?.Terminate(true);
        }

        private void OnMallConnectionChanged() 
        {
            CheckLoginState();
            // CheckLoginState updates the binding, and RaiseCanExecuteChanged makes the view query
            // the command again.
            OpenShareProjectCommand?.RaiseCanExecuteChanged();
        }

        private bool OnOpenShareProjectCommandCanExecute()
        {
            // The command stays enabled whether or not the user is logged in; the popup's own
            // commands check login.
            return true;
        }

        private void OnOpenShareProjectCommandExecute()
        {
            // Each execution builds a fresh popup view model from this instance's services and the
            // optional explicit project id.
            var shareProjectViewModel = new ShareProjectViewModel(_textProvider, _commercialService,
                _localeAppComponent, _appComponent, _clipboard, _explicitProjectIdToShare);
            shareProjectViewModel.ShareStatusChanged += OnShareStatusChanged;
            shareProjectViewModel.ShareLinkApplied += OnShareLinkApplied;
            // Handlers are removed and the popup view model is disposed once ShowModal returns, so
            // no popup view model stays subscribed to this instance.
            _popupService.ShowModal<ShareProjectPopup>(shareProjectViewModel);
            // The statistics event is recorded once the modal call has returned, whatever the user
            // did in the popup.
            _statisticsService.RecordAsync(GlobalConstants.StatisticsEventIds.ShareProjectModuleCalled);

            shareProjectViewModel.ShareStatusChanged -= OnShareStatusChanged;
            shareProjectViewModel.ShareLinkApplied -= OnShareLinkApplied;
            shareProjectViewModel.Dispose();
        }

        private void OnShareLinkApplied()
        {
            ShareLinkApplied?.Invoke();
        }

        private void OnShareStatusChanged()
        {
            ShareStatusChanged?.Invoke();
        }

        /// <summary>
        /// The new culture is not used; a text change only re-announces the login state.
        /// </summary>
        private void OnTextChanged(CultureInfo newCultureInfo)
        {
            CheckLoginState();
        }

        public override void Refresh()
        {
            CheckLoginState();
        }

        public void SetOptionalSolutionToShare(string projectId)
        {
            // Null or empty input is ignored, so an id set earlier stays in effect until Dispose
            // clears it.
            if(string.IsNullOrEmpty(projectId))
                return;
            _explicitProjectIdToShare = projectId;
        }
    }
}
