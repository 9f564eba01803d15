using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.EnvironmentDebugger.Views;
using Cyravex.SelectionTool.Program.Modules.EnvironmentDebugger.ViewModels;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using System;

namespace Cyravex.SelectionTool.Program.Modules.EnvironmentDebugger
{
    /// <summary>
    ///     The environment debugger module.
    /// </summary>
    public class EnvironmentDebuggerModule : IActivatableModule
    {
        #region Fields

        /// <summary>
        ///     The application module name of the environment debugger.
        /// </summary>
        private const string EnvironmentDebuggerModuleName = "Environment-Debugger";

        /// <summary>
        ///     A reference to the dialog service.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        ///     A reference to the state machine.
        /// </summary>
        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        /// <summary>
        ///     This field stores a reference to the last dialog state, the last application module used.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        /// <summary>
        ///     The view model.
        /// </summary>
        private MasterViewModel _masterViewModel;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="EnvironmentDebuggerModule" /> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        public EnvironmentDebuggerModule(IDialogService dialogService)
        {
            this._dialogService = dialogService;
            this._stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Never set, so it stays false, unlike the existing device selector module.
        /// </summary>
        public bool Active { get; private set; }

        #endregion Properties

        #region Methods

        #region Interface Implementations

        /// <summary>
        ///     Notifies the module that it has be initialized.
        /// </summary>
        public void Initialize()
        {
            this._stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(
                this.OnModuleInDialogSelectedState,
                state => ((ApplicationModuleSelectedState)state).AppModule == EnvironmentDebuggerModuleName);
        }

        #endregion Interface Implementations

        /// <summary>
        ///     Called when [environment debugger closed].
        /// </summary>
        private void OnEnvironmentDebuggerClosed()
        {
            // Close and cancel both route here; the null check stops the second signal from
            // disposing twice.
            if (this._masterViewModel == null)
            {
                return;
            }

            // Handlers are detached first so the signals raised while disposing do not reenter
            // this method.
            this._masterViewModel.CloseSignal -= this.OnEnvironmentDebuggerClosed;
            this._masterViewModel.CancelSignal -= this.OnEnvironmentDebuggerClosed;
            this._masterViewModel.ToBeClosed = true;
            this._masterViewModel.Dispose();
            this._masterViewModel = null;

            // Without a stored dialog state the state machine is left untouched.
            if (null == this._lastDialogState)
            {
                return;
            }

            if (!string.IsNullOrEmpty(this._lastDialogState.BackgroundAppModule) && this._lastDialogState.View == "Portal")
            {
                this._stateMachineClientApplication.Process(
                    new PortalModuleSelectedTechMessage(this, this._lastDialogState.BackgroundAppModule));
            }
            else if (!string.IsNullOrEmpty(this._lastDialogState.BackgroundAppModule))
            {
                // A background module from any view other than the portal is restored as a project
                // module.
                this._stateMachineClientApplication.Process(
                    new ProjectModuleSelectedTechMessage(this, this._lastDialogState.BackgroundAppModule));
            }
            else
            {
                this._stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }
        }

        /// <summary>
        ///     Method gets called if an application modul gets the state <code>ModuleInDialogSelectedState</code>.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
        {
            if (null == state
                || ((ApplicationModuleSelectedState)state).AppModule != EnvironmentDebuggerModuleName)
            {
                return;
            }

            this._lastDialogState = state;

            this._masterViewModel = new MasterViewModel();
            // Data is loaded before the signals are wired and the modal dialog opens.
            this._masterViewModel.Refresh();
            this._masterViewModel.CloseSignal += this.OnEnvironmentDebuggerClosed;
            this._masterViewModel.CancelSignal += this.OnEnvironmentDebuggerClosed;
            this._dialogService.ShowModalDialog<MasterWindow>(null, this._masterViewModel, DialogResizeModus.Both);
        }

        #endregion Methods
    }
}
