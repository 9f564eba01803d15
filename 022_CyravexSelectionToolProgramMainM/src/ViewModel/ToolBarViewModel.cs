/*
 * Drives the main tool bar: it tracks which device or project the current selection belongs to,
 * offers a command that shows that object's rule violations in a popup, keeps the undo and redo
 * tool tips current, and shows the update button once an update is nearly installed. The
 * constructor resolves its services from the service locator and subscribes to state-machine,
 * culture, undo-redo and update events, and Dispose removes those subscriptions. The
 * selection-state handlers and the command's can-execute check both write the shared validation
 * state string and validation object. The execute step then reads whatever object the most recent
 * of those two paths stored.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Undo;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Globalization;
using System.Linq;

namespace Cyravex.SelectionTool.Program.MainMenuBar.ViewModel
{
    /// <summary>
    ///     ViewModel for the tool bar.
    /// </summary>
    public class ToolBarViewModel : ViewModelBase
    {
        #region Fields

        private readonly IEditionsService _editionsService;
        private readonly ILocaleAppComponent _localeAppComponent;

        private readonly ILogger _logger;
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IUndoRedoTextAppComponent _undoRedoTextAppComponent;

        /// <summary>
        /// Holds ValidationStateDevice, ValidationStateProject or null, and ValidationButtonToolTip
        /// picks its text key from this value.
        /// </summary>
        private string _currentValidationState;
        private bool _isUpdateAvailable;

        private IMallLoginPresenter _loginPresenter;

        private readonly IUpdateService _updateService;

        /// <summary>
        /// The device or project that the validation command and background validation run against,
        /// or null when the selection has neither.
        /// </summary>
        private Identifiable _validationObject;

        /// <summary>
        /// State for project or device validation.
        /// </summary>
        private const string ValidationStateDevice = "Device";

        /// <summary>
        /// State for project or device validation.
        /// </summary>
        private const string ValidationStateProject = "Project";

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Toolbar view model constructor.
        /// </summary>
        public ToolBarViewModel()
        {
            var serviceLocator = ServiceLocator.Current;

            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _stateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _logger = serviceLocator.GetInstance<ILogger>();
            // RegisterEvents needs _stateMachineClientBusiness, so it must come after that field
            // is assigned.
            RegisterEvents();
            // ValidationCommand must exist before the project check below, because
            // RaisePropertiesChanged calls ValidationCommand.RaiseCanExecuteChanged with no null
            // check.
            RegisterCommands();

            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _localeAppComponent.CultureChanged += OnCultureChanged;
            _editionsService = serviceLocator.GetInstance<IEditionsService>();

            _textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
            _undoRedoTextAppComponent = serviceLocator.GetInstance<IUndoRedoTextAppComponent>();
            _undoRedoTextAppComponent.CurrentPatchGroupChanged += OnUndoRedoPatchGroupChanged;

            _stateMachineClientBusiness.Subscribe<IState>(OnStateChanged);

            // A ProjectsSelectedState that is already current when the view model is built is
            // applied directly; an already current DevicesSelectedState is not handled here.
            if (_stateMachineClientBusiness.GetCurrentState() is ProjectsSelectedState)
            {
                OnProjectSelectedState(_stateMachineClientBusiness.GetCurrentState() as ProjectsSelectedState);
            }
            _updateService = serviceLocator.GetInstance<IUpdateService>();
            _updateService.UpdateProgress += OnUpdateProgress;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Current Validation state.
        /// </summary>
        public string CurrentValidationState
        {
            get { return _currentValidationState; }
            // Raises a change notification on every assignment, even when the value is the same.
            private set
            {
                _currentValidationState = value;
                RaisePropertyChanged(() => CurrentValidationState);
            }
        }

        /// <summary>
        ///     Should the update button be visible?
        /// </summary>
        public bool IsUpdateAvailable
        {
            get { return _isUpdateAvailable; }
            set
            {
                // Skips the notification when the value is unchanged.
                if (_isUpdateAvailable == value)
                {
                    return;
                }

                _isUpdateAvailable = value;
                RaisePropertyChanged(() => IsUpdateAvailable);
            }
        }

        /// <summary>
        /// Mall login popover presenter.
        /// </summary>
        public IMallLoginPresenter LoginPresenter
        {
            get
            {
                // The presenter is created lazily on first access. Dispose sets it to null, so any
                // later access creates a new one.
                if (_loginPresenter != null)
                {
                    return _loginPresenter;
                }

                _loginPresenter = MallLoginFactory.GetMallLoginPresenter();

                return _loginPresenter;
            }
        }

        /// <summary>
        ///     Redo tool tip (filled with text from <see cref="ITextProvider{T}" />).
        /// </summary>
        public string RedoToolTip => $"{_textAppComponent.GetText("MMB.TB.Redo")} {_undoRedoTextAppComponent.GetRedoText()}";

        /// <summary>
        ///     Should the mall login popover be visible?
        /// </summary>
        public bool ShowMallLogin => !_editionsService.IsEghEdition;

        /// <summary>
        ///     Should the test action button be available?
        /// </summary>
        public bool ShowTestActionButton => false;

        /// <summary>
        ///     Undo tool tip (filled with text from <see cref="ITextProvider{T}" />).
        /// </summary>
        public string UndoToolTip => $"{_textAppComponent.GetText("MMB.TB.Undo")} {_undoRedoTextAppComponent.GetUndoText()}";

        /// <summary>
        ///     Text key of the validation button tool tip.
        /// </summary>
        public string ValidationButtonToolTip
        {
            get
            {
                // Returns a text key, not display text: "Project" maps to "MMB.TB.ValidProject",
                // "Device" to "MMB.TB.ValidDevice", and null or any other value gives null.
                switch (CurrentValidationState)
                {
                    case ValidationStateProject:
                        return "MMB.TB.ValidProject";

                    case ValidationStateDevice:
                        return "MMB.TB.ValidDevice";
                }

                return null;
            }
        }

        /// <summary>
        ///     Validation command.
        /// </summary>
        public DelegateCommand ValidationCommand { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Unsubscribes from events.
        /// </summary>
        public override void Dispose()
        {
            // Each removal is guarded by a null check, and these mirror the subscriptions made in
            // the constructor and in RegisterEvents.
            if (_stateMachineClientBusiness != null)
            {
                _stateMachineClientBusiness.Unsubscribe<DevicesSelectedState>(OnDeviceSelectedState);
                _stateMachineClientBusiness.Unsubscribe<ProjectsSelectedState>(OnProjectSelectedState);
                _stateMachineClientBusiness.Unsubscribe<IState>(OnStateChanged);
            }

            if (_updateService != null)
            {
                _updateService.UpdateProgress -= OnUpdateProgress;
            }

            if (_localeAppComponent != null)
            {
                _localeAppComponent.CultureChanged -= OnCultureChanged;
            }

            if (_undoRedoTextAppComponent != null)
            {
                _undoRedoTextAppComponent.CurrentPatchGroupChanged -= OnUndoRedoPatchGroupChanged;
            }

            // Assigning through the setter notifies bindings that the state is now empty.
            CurrentValidationState = null;

            _loginPresenter?.Dispose();
            _loginPresenter = null;
        }

        /// <summary>
        /// Every property whose text depends on the culture is re-raised, so bindings read the text
        /// again in the new language.
        /// </summary>
        private void OnCultureChanged(CultureInfo cultureInfo)
        {
            RaisePropertyChanged(() => ValidationButtonToolTip);
            RaisePropertyChanged(() => RedoToolTip);
            RaisePropertyChanged(() => UndoToolTip);
        }

        /// <summary>
        /// Makes the selected device the validation target, refreshes the dependent bindings and
        /// the command, and then starts background validation.
        /// </summary>
        private void OnDeviceSelectedState(DevicesSelectedState state)
        {
            CurrentValidationState = ValidationStateDevice;
            _validationObject = state.Device;
            RaisePropertiesChanged();
            ValidateInBackground();
        }

        /// <summary>
        /// Does the same as the device handler, but for a selected project.
        /// </summary>
        private void OnProjectSelectedState(ProjectsSelectedState state)
        {
            CurrentValidationState = ValidationStateProject;
            _validationObject = state.Project;
            RaisePropertiesChanged();
            ValidateInBackground();
        }

        /// <summary>
        /// A selected device or project is validated in the background: its violations are raised without the
        /// rules popup, which also ends a validation whose violations were shown in the dialog.
        /// </summary>
        private void ValidateInBackground()
        {
            // The command runs with a null parameter, and its target comes only from the
            // Identifiable property.
            new ValidateInBackgroundCommand { Identifiable = _validationObject }.Execute(null);
        }

        private void OnStateChanged(IState state)
        {
            // Any state change re-runs OnValidationCommandCanExecute, which recomputes the
            // validation state and target from the new selection.
            ValidationCommand?.RaiseCanExecuteChanged();
        }

        private void OnUndoRedoPatchGroupChanged(IPatchGroup patchGroup)
        {
            RaisePropertyChanged(() => RedoToolTip);
            RaisePropertyChanged(() => UndoToolTip);
        }

        private void OnUpdateProgress(ProgressEventArgs args)
        {
            // Only the ReplaceCoreBundle step at 98 percent or more sets the flag. For example, 97
            // percent does nothing, and nothing in this class sets it back to false.
            if (args.CurrentUpdateStep == UpdateSteps.ReplaceCoreBundle &&
                args.Percent >= 98)
            {
                IsUpdateAvailable = true;
            }
        }

        /// <summary>
        ///     This method decides if sending the validation rule report to mall should be possible.
        ///     Model is valid if the latest state is a project or device.
        /// </summary>
        /// <returns>True... if the service call should be possible; otherwise false.</returns>
        private bool OnValidationCommandCanExecute()
        {
            // Any state that is not a SelectionState falls through to the reset at the end and
            // returns false.
            var selectionState = _stateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (selectionState != null)
            {
                // The selection is turned into a list because it is read several times below.
                var selectedObjects = selectionState.SelectedObjects.ToList();
                if (!selectedObjects.Any())
                {
                    // This can-execute check has side effects: it changes CurrentValidationState
                    // and _validationObject. That setter raises a notification only for
                    // CurrentValidationState and not for ValidationButtonToolTip.
                    _logger.Warning($"The selection state '{selectionState}' as no selected objects.", this);

                    CurrentValidationState = null;
                    _validationObject = null;

                    return false;
                }

                // A device wins over a project. The first selected Device is used; otherwise the
                // Device parent of the first selected object is used. For example, selecting only
                // a child of device D makes D the target.
                var device = selectedObjects.OfType<Device>().FirstOrDefault() ??
                              _solutionGraph.GetParent<Device>(selectedObjects.First());
                if (null != device)
                {
                    CurrentValidationState = ValidationStateDevice;
                    _validationObject = device;

                    return true;
                }

                // A project is tried only when no device was found, and it is chosen in the same
                // way: a selected Project first, otherwise the Project parent of the first
                // selected object.
                var subProject = selectedObjects.OfType<Project>().FirstOrDefault() ??
                                 _solutionGraph.GetParent<Project>(selectedObjects.First());
                if (null != subProject)
                {
                    CurrentValidationState = ValidationStateProject;
                    _validationObject = subProject;

                    return true;
                }
            }

            // Reached when the state is not a SelectionState or when neither a device nor a
            // project was found; clears the target and disables the command.
            CurrentValidationState = null;
            _validationObject = null;

            return false;
        }

        private void OnValidationCommandExecute()
        {
            // A new popup is built on every run and filled with violations for the object that the
            // last can-execute check or state handler stored.
            var rulesPopupViewModel = new RulesPopupViewModel();
            rulesPopupViewModel.RefreshViolations(_validationObject, null);
            rulesPopupViewModel.Show();
        }

        private void RaisePropertiesChanged()
        {
            // ValidationButtonToolTip depends on CurrentValidationState, so both are raised, and
            // the command's can-execute is checked again.
            RaisePropertyChanged(() => CurrentValidationState);
            RaisePropertyChanged(() => ValidationButtonToolTip);
            ValidationCommand.RaiseCanExecuteChanged();
        }

        private void RegisterCommands()
        {
            ValidationCommand = new DelegateCommand(OnValidationCommandExecute, OnValidationCommandCanExecute);
        }

        private void RegisterEvents()
        {
            // Device and project selections each set the validation target and start a background
            // validation; the IState subscription in the constructor only re-checks the command.
            _stateMachineClientBusiness.Subscribe<DevicesSelectedState>(OnDeviceSelectedState);
            _stateMachineClientBusiness.Subscribe<ProjectsSelectedState>(OnProjectSelectedState);
        }

        #endregion Methods
    }
}
