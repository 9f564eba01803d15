/*
 * Hosts the user selection assistant for one device type at a time and turns the finished
 * selection into devices. Refresh or RefreshFromExternal resets any previous core, takes a new
 * one, hooks its popup requests and wraps it in an assistant view model from the factory. Popups
 * requested by the core are shown through PopupArea; when one closes, the caller's callback runs
 * and the popup is detached. Running CreateDevicesCommand writes devices into the current project,
 * asks navigation to move on to the project device properties module, raises Finished and resets.
 * CancelCommand only raises Canceled.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant.ViewModels
{
    public class MasterViewModel : ModuleViewModelBase
    {
        #region Fields

        /// <summary>
        /// Passed to the base constructor; distinct from the "ProjectDeviceProperties" key this
        /// class navigates to after creating devices.
        /// </summary>
        public const string ApplikationModuleName = "UserSelectionAssistant";

        /// <summary>   
        /// The factory    
        /// </summary>
        private readonly UserSelectionAssistantFactory _factory;

        /// <summary>   
        /// The messenger    
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>   
        /// Manager for navigation   
        /// </summary>
        private readonly INavigationManager _navigationManager;

        /// <summary>   
        /// The solution graph   
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;

        /// <summary>   
        /// The state machine client business   
        /// </summary>
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

        /// <summary>   
        /// The assistant view model   
        /// </summary>
        private CompositionViewModel _assistantViewModel;

        /// <summary>   
        /// The core   
        /// </summary>
        private UserSelectionConfiguratorCore _core;

        /// <summary>   
        /// The current device type
        /// </summary>
        private string _currentDeviceType;

        /// <summary>
        /// Callback supplied with the popup that is open now; it runs once when that popup closes
        /// and is then cleared.
        /// </summary>
        private Action<BasePopupViewModel, PopupCloseStates> _onPopupClosedAction;

        /// <summary>
        /// The open popup, or null when none is shown; ShowPopupArea is derived from it.
        /// </summary>
        private BasePopupViewModel _popupArea;

        #endregion

        #region Constructors and Destructors

        /// <summary>   
        /// Initializes a new instance of the <see cref="MasterViewModel"/> class.    
        /// </summary>
        public MasterViewModel(INavigationManager navigationManager, IMessenger messenger, ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness,
            ITextAppComponent textApp, ICommercialService commercialService, IInfoWaitingPopUpService waitingPopupService, IProductService productService, ILocaleAppComponent localeAppComponent,
            IChangeTrackingService changeTracking, IDialogService dialogService, ILogger logger, IUserSelectionService userSelectionService, IDeviceFactoryService deviceFactoryService)
            : base(ApplikationModuleName)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _solutionGraph = solutionGraph;
            _stateMachineClientBusiness = stateMachineClientBusiness;
            // OnCreateDevicesCanExecute always returns true, so the command is never disabled.
            CreateDevicesCommand = new DelegateCommand(OnCreateDevicesExecute, OnCreateDevicesCanExecute);
            CancelCommand = new DelegateCommand(OnCancelCommandExecute);
            // The factory, with its shared host and persistence manager, lives as long as this
            // view model, across every Refresh.
            _factory = new UserSelectionAssistantFactory(changeTracking, textApp, solutionGraph, commercialService, waitingPopupService, productService, localeAppComponent, dialogService, logger, userSelectionService, deviceFactoryService);
        }

        #endregion

        #region Public Events

        public event Action Canceled;

        public event Action Finished;

        #endregion

        #region Public Properties

        /// <summary>   
        /// The get or set the AssistantViewModel   
        /// </summary>.
        /// <value>The assistant view model.</value>
        public CompositionViewModel AssistantViewModel
        {
            get
            {
                return _assistantViewModel;
            }

            set
            {
                if (Equals(value, _assistantViewModel))
                {
                    return;
                }

                _assistantViewModel = value;
                // Each newly assigned view model is refreshed before the change notification, so
                // bindings see its refreshed state.
                _assistantViewModel.Refresh();
                RaisePropertyChanged(() => AssistantViewModel);
            }
        }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand CreateDevicesCommand { get; private set; }

        public string HeaderTextId
        {
            get
            {
                if (_currentDeviceType != null)
                {
                    // For example, the device type "AsInterface" gives
                    // "UserSelectionAssistant.Header.AsInterface"; before any Refresh the id is
                    // null.
                    return "UserSelectionAssistant.Header." + _currentDeviceType;
                }

                return null;
            }
        }

        /// <summary>   
        /// The get the property 'Core'.    
        /// </summary>
        public UserSelectionConfiguratorCore Core
        {
            get { return _core; }
            set { _core = value; }
        }

        /// <summary> Gets or sets a value indicating whether this instance is part of dialog. </summary>
        /// <value> true if this instance is part of dialog, false if not. </value>
        public bool IsPartOfDialog { get; set; }

        public BasePopupViewModel PopupArea
        {
            get
            {
                return _popupArea;
            }

            set
            {
                if (Equals(value, _popupArea))
                {
                    return;
                }

                _popupArea = value;

                RaisePropertyChanged(() => PopupArea);
                // ShowPopupArea has no setter of its own, so its change is announced whenever
                // PopupArea changes.
                RaisePropertyChanged(() => ShowPopupArea);
            }
        }

        public bool ShowPopupArea
        {
            get
            {
                return PopupArea != null;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void Reset()
        {
            if (_core != null)
            {
                // Unsubscribe before dropping the core so the old core can no longer open popups
                // in this view.
                _core.OpenPopupRequested -= OnOpenPopupRequested;
                _core.Reset();
            }

            // Only the core is cleared; the device type and assistant view model keep their last
            // values until the next Refresh.
            _core = null;
            base.Reset();
        }

        /// <summary>
        /// Create a new Core
        /// </summary>
        public void Refresh(string deviceTypeId)
        {
            // Detaches and resets any previous core before a new one replaces it.
            Reset();

            _currentDeviceType = deviceTypeId;
            _core = _factory.CreateCore(deviceTypeId);
            _core.OpenPopupRequested += OnOpenPopupRequested;
            AssistantViewModel = UserSelectionAssistantFactory.CreateAssistantViewModel(_core, deviceTypeId);
            Refresh();
        }

        public void RefreshFromExternal(string deviceTypeId, UserSelectionConfiguratorCore core)
        {
            Reset();

            _currentDeviceType = deviceTypeId;
            // The core comes from the caller instead of the factory, but this class still unhooks
            // and resets it on the next Reset or Finish.
            _core = core;
            _core.OpenPopupRequested += OnOpenPopupRequested;
            AssistantViewModel = UserSelectionAssistantFactory.CreateAssistantViewModel(_core, deviceTypeId);
            Refresh();
        }

        #endregion

        #region Methods     

        private void ClosePopup()
        {
            if (PopupArea == null)
            {
                return;
            }

            PopupArea.PopupClosed -= OnPopupClosed;
            PopupArea = null;
            _onPopupClosedAction = null;
        }

        private void Finish()
        {
            if (Finished != null)
            {
                Finished();
            }

            // Finished is raised before the reset, so its handlers run while the core is still
            // attached.
            Reset();
        }

        private Project GetCurrentProject()
        {
            // A project carried by the current DeviceFamilySelectedState wins; any other state, or
            // that state with no project, falls back to the graph's default project.
            var deviceFamilySelectedState = _stateMachineClientBusiness.GetCurrentState() as DeviceFamilySelectedState;
            if (null != deviceFamilySelectedState && null != deviceFamilySelectedState.Project)
            {
                return deviceFamilySelectedState.Project;
            }

            return _solutionGraph.GetDefaultProject();
        }

        private void OnCancelCommandExecute()
        {
            if (Canceled != null)
            {
                Canceled();
            }
        }

        private static bool OnCreateDevicesCanExecute()
        {
            return true;
        }

        public void OnCreateDevicesExecute()
        {
            var targetProject = GetCurrentProject();

            // Devices are created before navigation and Finish, because Finish resets the core
            // that holds the selection.
            _factory.CreateDevices(_core, targetProject, _currentDeviceType);
            SendGoNextMessage();
            Finish();
        }

        private void OnOpenPopupRequested(BasePopupViewModel popup, Action<BasePopupViewModel, PopupCloseStates> onPopupClosed)
        {
            // The popup's close event is routed to OnPopupClosed, which runs the stored callback
            // and then detaches the handler.
            popup.PopupClosed += OnPopupClosed;
            PopupArea = popup;
            _onPopupClosedAction = onPopupClosed;
        }

        private void OnPopupClosed(PopupCloseStates state, object parameter)
        {
            if (_onPopupClosedAction != null)
            {
                // The callback receives PopupArea before ClosePopup sets it to null; reversing
                // these steps would pass null.
                _onPopupClosedAction(PopupArea, state);
            }

            ClosePopup();
        }

        private void SendGoNextMessage()
        {
            // Navigation only happens when the navigation manager is set and a view model is
            // registered for "ProjectDeviceProperties"; otherwise nothing is published.
            var projectDevicePropertiesViewModel = _navigationManager?.GetViewModelForModule("ProjectDeviceProperties");
            if (projectDevicePropertiesViewModel != null)
            {
                // If the registered view model is not a ModuleViewModelBase, the message carries
                // null as its target.
                _messenger.Publish(new GoNextTechMessage(this, projectDevicePropertiesViewModel as ModuleViewModelBase, null));
            }
        }

        #endregion
    }
}
