/*
 * Drives the main window: it decides whether the portal or project view is shown, disables the
 * window while a waiting popup runs, and guards application exit while an update is in progress.
 * Once the state machine reports ApplicationLoadedState, ActivateView picks a view from the
 * start-view and last-view settings and publishes a view-activated message. This same instance
 * receives that message, swaps ViewPresenter and records the choice as LastView. The portal view
 * model arrives separately through a navigation message, while the project view model is created
 * in the constructor. Update progress events keep a running flag that the termination handler
 * consults.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Text;
using Cyravex.Base.Web;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Commercial;
using Cyravex.ComponentModel;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Undo;
using Cyravex.Windows;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Cyravex.Base.ValueObjects.PatchGroups;

namespace Cyravex.SelectionTool.MainUIModule.ViewModel
{
    public class ShellViewModel : ViewModelBase
    {
        #region Constructors and Destructors and Constants and Fields

        /// <summary>
        /// nameof yields the literal text PortalView, which is the NavigationType value matched
        /// when the portal view model registers itself.
        /// </summary>
        private const string PortalView = nameof(PortalView);

        private const string UpdateRunningTitle = "Update.Running.Title";

        private const string UpdateRunningText = "Update.Running.Text";

        private readonly ProjectViewModel _projectViewModel;

        private IAppSettings _appSettings;

        private string _currentView = "Settings.View.Portal";

        private IApplicationTerminationObserver _appTerminationObserver;

        private bool _enabled = true;

        private IConnectionService _connectionService;

        private IInfoWaitingPopUpService _infoWaitingPopUpService;

        private IMessenger _messenger;

        private IPopupService _popupService;

        private ViewModelBase _portalViewModel;

        private IStateMachineClientApplication _stateMachineClientApplication;

        private StatusViewModel _statusPresenter;

        private ITextProvider<string> _textProvider;

        private IUpdateService _updateService;

        private bool _updateServiceRunning;
        private ViewModelBase _viewPresenter;


        #endregion

        #region Constructors and Destructors

        public ShellViewModel()
        {
            _projectViewModel = new ProjectViewModel();
            StatusPresenter = new StatusViewModel();
            DefineServices();
        }

        #endregion

        #region Public Properties

        public Cyravex.Base.Web.WebConstants.Environments ConnectionEnvironment
        {
            get
            {
                // Reads through to the connection service on every access, so it needs the service
                // resolved in DefineServices.
                return _connectionService.GetEnvironment();
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                RaisePropertyChanged(() => Enabled);
            }
        }

        public StatusViewModel StatusPresenter
        {
            get
            {
                return _statusPresenter;
            }
            set
            {
                _statusPresenter = value;
                RaisePropertyChanged(() => StatusPresenter);
            }
        }


        public ViewModelBase ViewPresenter
        {
            get
            {
                return _viewPresenter;
            }
            set
            {
                _viewPresenter = value;
                RaisePropertyChanged(() => ViewPresenter);
            }
        }

        #endregion

        #region Methods

        private void ActivateView()
        {
            // The start-view setting chooses the view, and Settings.View.Last defers to the
            // remembered LastView. Any unrecognised start or last value falls back to the portal
            // and also rewrites StartView to the portal. For example, StartView Last with an empty
            // LastView yields the portal, and StartView becomes Settings.View.Portal.
            switch (_appSettings.StartView)
            {
                case "Settings.View.Portal":
                    _currentView = "Settings.View.Portal";
                    break;

                case "Settings.View.Project":
                    _currentView = "Settings.View.Project";
                    break;

                case "Settings.View.Last":
                    switch (_appSettings.LastView)
                    {
                        case "Settings.View.Portal":
                            _currentView = "Settings.View.Portal";
                            break;

                        case "Settings.View.Project":
                            _currentView = "Settings.View.Project";
                            break;

                        default:
                            _currentView = "Settings.View.Portal";
                            _appSettings.StartView = "Settings.View.Portal";
                            break;
                    }
                    break;

                default:
                    _currentView = "Settings.View.Portal";
                    _appSettings.StartView = "Settings.View.Portal";
                    break;
            }

            // Publishing instead of setting ViewPresenter directly routes the change through
            // OnSwitchViewTechMessage, which this instance subscribes to, so switches published by
            // any sender take the same path.
            switch (_currentView)
            {
                case "Settings.View.Portal":
                    _messenger.Publish(new PortalViewActivatedTechMessage(this));
                    break;

                case "Settings.View.Project":
                    _messenger.Publish(new ProjectViewActivatedTechMessage(this));
                    break;

                default:
                    throw new ArgumentOutOfRangeException("_currentView", _currentView,
                                                          string.Format("Invalied value of view (VALUE: {0})",
                                                                        _currentView));
            }
        }

        private void DefineServices()
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
            // Without a service locator, nothing is resolved or subscribed, and every service
            // field stays null.
            if (serviceLocator == null)
            {
                return;
            }

            _appSettings = serviceLocator.GetInstance<IAppSettings>();
            _messenger = serviceLocator.GetInstance<IMessenger>();

            _stateMachineClientApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
            _infoWaitingPopUpService = serviceLocator.GetInstance<IInfoWaitingPopUpService>();
            _infoWaitingPopUpService.WaitingStateChanged += OnInfoWaitingStateChanged;

            // The initial view is chosen only when the state machine reports
            // ApplicationLoadedState, not in the constructor.
            _stateMachineClientApplication.Subscribe<ApplicationLoadedState>(OnApplicationLoaded);
            _messenger.Subscribe<ProjectViewActivatedTechMessage>(OnSwitchViewTechMessage);
            _messenger.Subscribe<PortalViewActivatedTechMessage>(OnSwitchViewTechMessage);
            _messenger
                ?.Subscribe<NavigationTechMessage>(OnNavigatorRegisteredEvent);

            _appSettings = serviceLocator.GetInstance<IAppSettings>();
            _connectionService = serviceLocator.GetInstance<IConnectionService>();
            _updateService = serviceLocator.GetInstance<IUpdateService>();
            _updateService.UpdateProgress += OnUpdateProgress;

            IApplicationTerminationService appTerminationService =
                serviceLocator.GetInstance<IApplicationTerminationService>();
            _appTerminationObserver = appTerminationService.CreateObserver();
            _appTerminationObserver.PublisherNotification += OnApplicationTermination;
            // Once registered, the observer's PublisherNotification leads to
            // OnApplicationTermination, which answers the request through Terminate.
            appTerminationService.Subscribe(_appTerminationObserver, 99);

            _popupService = serviceLocator.GetInstance<IPopupService>();
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
        }

        private void OnApplicationLoaded(ApplicationLoadedState state)
        {
            ActivateView();
        }

        private void OnApplicationTermination()
        {
            // With no update running, termination proceeds at once without asking.
            if (!_updateServiceRunning)
            {
                _appTerminationObserver.Terminate();

                return;
            }

            string caption = _textProvider.GetText(UpdateRunningTitle);

            string message = _textProvider.GetText(UpdateRunningText);

            // A Yes/No warning is shown; if it closes with the Second result state, termination
            // proceeds. Any other outcome calls Terminate with false and then opens the options at
            // the Settings.Headers.Update key.
            if (_popupService.ShowMessage(caption, message, PopupButtons.YesNo, PopupIcon.Warning).ResultState == PopupCloseStates.Second)
            {
                _appTerminationObserver.Terminate();

                return;
            }

            _appTerminationObserver.Terminate(false);
            new ShowOptionsCommand().Execute("Settings.Headers.Update");
        }

        private void OnInfoWaitingStateChanged(WaitingPopupStates state)
        {
            // Only Start and Stop transitions change Enabled; other states leave it as is. Enabled
            // is read from IsRunning rather than from the state itself, so the window stays
            // disabled while the service still reports a running popup.
            if (state == WaitingPopupStates.Start || state == WaitingPopupStates.Stop)
            {
                Enabled = !_infoWaitingPopUpService.IsRunning;
            }
        }

        private void OnNavigatorRegisteredEvent(NavigationTechMessage message)
        {
            switch (message.NavigationType)
            {
                case PortalView:
                    // The cast assumes a PortalView navigation message is a
                    // SelectedViewModelTechMessage. A later registration replaces the stored view
                    // model, but ViewPresenter keeps the old one until the portal is activated
                    // again.
                    _portalViewModel = ((SelectedViewModelTechMessage)message).ViewModel;
                    break;
            }
        }

        private void OnSwitchViewTechMessage(ViewActivatedTechMessage message)
        {
            if (message is PortalViewActivatedTechMessage)
            {
                // ViewPresenter gets whatever portal view model has been registered so far, which
                // is null if no PortalView navigation message has arrived yet. LastView is written
                // so that a Settings.View.Last start restores this choice.
                ViewPresenter = _portalViewModel;
                _appSettings.LastView = "Settings.View.Portal";
            }
            else if (message is ProjectViewActivatedTechMessage)
            {
                ViewPresenter = _projectViewModel;
                _appSettings.LastView = "Settings.View.Project";
            }
            else
            {
                // Any other ViewActivatedTechMessage subtype reaching this handler throws; the
                // handler is subscribed only for the portal and project messages.
                throw new NotImplementedException("Other views are not specified.");
            }
        }

        private void OnUpdateProgress(ProgressEventArgs args)
        {
            // && binds tighter than ||, so the update counts as not running while checking, when
            // finished, or when installing at 100 percent or more. For example, Installing at 40
            // sets the flag, Installing at 100 clears it, and any other step sets it regardless of
            // percent.
            if (args.CurrentUpdateStep == UpdateSteps.CheckingForUpdate || args.CurrentUpdateStep == UpdateSteps.Finished ||
                args.CurrentUpdateStep == UpdateSteps.Installing && args.Percent >= 100)
            {
                _updateServiceRunning = false;

                return;
            }

            _updateServiceRunning = true;
        }

        #endregion
    }
}
