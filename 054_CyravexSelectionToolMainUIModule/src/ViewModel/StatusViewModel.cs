/*
 * Backs the status bar: it shows commercial loading progress and, for cloud projects, whether
 * there are unsaved changes. The constructor resolves services and then hooks progress,
 * connection, file-property, change-tracking, business-state, undo/redo and command-context
 * notifications. Apart from progress, each of these only calls UpdateCloudProjectStatus. That
 * method raises change notifications for the three computed cloud properties so that bindings
 * re-read them, since those getters cache nothing. Dispose removes the same hooks.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Commercial;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Transaction;
using Cyravex.Undo;
using Cyravex.Windows;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.ValueObjects.PatchGroups;
using System.Collections.Generic;
using Cyravex.Base.Services;

namespace Cyravex.SelectionTool.MainUIModule.ViewModel
{
    /// <summary>
    ///     The status view.
    /// </summary>
    public class StatusViewModel : ViewModelBase, IObserver
    {
        #region Constructors and Destructors and Constants and Fields

        /// <summary>
        /// Resource key for a format pattern that receives the current and total counts as
        /// arguments 0 and 1.
        /// </summary>
        private const string CommercialStatusBase = "StatusBar.Commercial.Loading";

        private const string CloudChangedStatusText = "Cloud.Status.Changes";

        private const string CloudNonChangedStatusText = "Cloud.Status.NoChanges";

        private const string CloudErrorStatusText = "Cloud.Status.Error";

        private IAppComponent _appComponent;

        private IChangeTrackingService _changeTrackingService;

        private ICommandService _commandService;

        private ICommercialService _commercialService;

        private bool _isProcessRunning;

        private IStateMachineClientBusiness _stateMachineClientBusiness;

        private string _statusText;

        private ITextProvider<string> _textProvider;

        private IUndoRedoService _undoRedoService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StatusViewModel" /> class.
        /// </summary>
        public StatusViewModel()
        {
            DefineServices();
            // Events are hooked after services are resolved because RegistEvents dereferences each
            // service field.
            RegistEvents();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Checks if the cloud project has changes that were not saved yet.
        /// </summary>
        /// <returns><c>true</c>, if the cloud project has unsaved changes. <c>false</c>, if nothing changed.
        /// <c>null</c> if the changed could not been verified.</returns>
        public bool? CloudProjectHasChanges
        {
            get
            {
                // Connection is checked first, so without a connection the answer is null
                // regardless of undo history.
                if (!_commercialService.IsConnected())
                {
                    return null;
                }

                // An empty undo history counts as unchanged even if the tracking manager reports a
                // change; the tracking flag is consulted only when there is something to undo. For
                // example, connected with one undoable step and HasSubjectChanged true gives true.
                if (!_undoRedoService.Manager.CanUndo)
                {
                    return false;
                }

                // The cast requires the tracking manager to be this concrete generic type; any
                // other implementation throws InvalidCastException.
                return ((ChangeTrackingManager<TransactionContext, IEnumerable<object>>)_changeTrackingService.Manager).HasSubjectChanged;
            }
        }

        /// <summary>
        /// Returns the text for the cloud project status.
        /// </summary>
        public string CloudProjectStatusText
        {
            get
            {
                bool showThis = true;
                bool? result = CloudProjectHasChanges;

                // true maps to the changed text, false to the no-changes text, and null (not
                // connected) to the error text.
                if (result != null)
                {
                    bool hasChanged = (bool)result;

                    switch (hasChanged)
                    {
                        case true when hasChanged == showThis:
                            return _textProvider.GetText(CloudChangedStatusText);

                        case false:
                            return _textProvider.GetText(CloudNonChangedStatusText);

                        default:
                            throw new ArgumentOutOfRangeException(nameof(CloudProjectHasChanges), CloudProjectHasChanges, null);
                    }
                }

                return _textProvider.GetText(CloudErrorStatusText);
            }
        }


        /// <summary>
        /// Return <c>true</c> if the current project is a cloud project.
        /// </summary>
        public bool IsCloudProjectActive
        {
            get
            {
                string activeFilePath = _appComponent.FileProperties.ActivTiaFilePath;

                // A null or empty path means no cloud project. EndsWith here is case-sensitive and
                // culture-aware, so only a path ending in exactly this lowercase extension counts.
                return !string.IsNullOrEmpty(activeFilePath) && activeFilePath.EndsWith(".tiacloud");
            }
        }

        public bool IsProcessRunning
        {
            get
            {
                return _isProcessRunning;
            }
            set
            {
                _isProcessRunning = value;
                RaisePropertyChanged(() => IsProcessRunning);
            }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                RaisePropertyChanged(() => StatusText);
            }
        }

        #endregion

        #region Public Methods and Operators

        private void DefineServices()
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _changeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            _appComponent = serviceLocator.GetInstance<IAppComponent>();
            _stateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _undoRedoService = serviceLocator.GetInstance<IUndoRedoService>();
            _commandService = serviceLocator.GetInstance<ICommandService>();
        }

        /// <summary>
        /// Base disposal runs first, then the event hooks added in RegistEvents are removed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            UnregistEvents();
        }

        /// <summary>
        /// Called by the change-tracking manager that RegistEvents attached this instance to.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            UpdateCloudProjectStatus();
        }

        #endregion

        #region Methods

        private void OnBusinessStateChanged(IState state)
        {
            UpdateCloudProjectStatus();
        }

        private void OnCommandContextChanged()
        {
            UpdateCloudProjectStatus();
        }

        private void OnFilePropertiesChangedChanged()
        {
            UpdateCloudProjectStatus();
        }

        private void OnMallConnectionChanged()
        {
            UpdateCloudProjectStatus();
        }

        private void OnProgressChanged(CommercialChangedEventArgs args)
        {
            // A null argument or a finished report hides the progress indicator and leaves
            // StatusText at its last value.
            if (args == null || args.IsFinshed)
            {
                IsProcessRunning = false;

                return;
            }

            IsProcessRunning = true;

            string text = _textProvider.GetText(CommercialStatusBase);

            // For example, CurrentCount 3 and TotalCount 10 fill placeholders 0 and 1 of the
            // loaded pattern.
            StatusText = string.Format(text, args.CurrentCount, args.TotalCount);
        }

        private void OnUndoRedoChanged(IStatePatchGroup<PatchGroupState> undoRedoStep)
        {
            UpdateCloudProjectStatus();
        }

        private void RegistEvents()
        {
            _commercialService.ProgessChanged += OnProgressChanged;
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;
            _appComponent.FilePropertiesChanged += OnFilePropertiesChangedChanged;
            ((ChangeTrackingManager<TransactionContext, IEnumerable<object>>)_changeTrackingService.Manager).Attach(this);
            _stateMachineClientBusiness.Subscribe<IState>(OnBusinessStateChanged);
            _undoRedoService.Manager.CurrentPatchGroupChanged += OnUndoRedoChanged;

            _commandService.ContextChanged += OnCommandContextChanged;
        }

        private void UnregistEvents()
        {
            // The null checks let unregistration skip any service that was never resolved.
            if (_commercialService != null)
            {
                _commercialService.ProgessChanged -= OnProgressChanged;
                _commercialService.MallConnectionChanged -= OnMallConnectionChanged;
            }

            if (_appComponent != null)
            {
                _appComponent.FilePropertiesChanged -= OnFilePropertiesChangedChanged;
            }

            _changeTrackingService?.Manager.Detach(this);
            _stateMachineClientBusiness?.Unsubscribe<IState>(OnBusinessStateChanged);

            if (_undoRedoService != null)
            {
                _undoRedoService.Manager.CurrentPatchGroupChanged -= OnUndoRedoChanged;
            }

            if (_commandService != null)
            {
                _commandService.ContextChanged -= OnCommandContextChanged;
            }
        }

        /// <summary>
        /// Updates all CloudProject properties so that the UI gets updated.
        /// </summary>
        private void UpdateCloudProjectStatus()
        {
            // All three are raised together because the status text is computed from
            // CloudProjectHasChanges, and none of these getters raises a notification by itself.
            RaisePropertyChanged(() => IsCloudProjectActive);
            RaisePropertyChanged(() => CloudProjectHasChanges);
            RaisePropertyChanged(() => CloudProjectStatusText);
        }

        #endregion
    }
}
