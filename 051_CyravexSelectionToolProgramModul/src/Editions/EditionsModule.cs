/*
 * Runs the editions manager as a resizable modal dialog whenever the application state machine
 * selects it, then hands control back. Initialize subscribes to dialog selection states filtered
 * to this module's name. Each match creates a new view model, refreshes it, hooks its
 * PropertyChanged and shows it. When the close signal becomes true, the handler tears the view
 * model down and sends the state machine a follow-up message chosen from the remembered dialog
 * state.
 */
using System.ComponentModel;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.SelectionTool.Program.Modules.Editions.ViewModel;
using Cyravex.SelectionTool.Program.Modules.Editions.Views;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.Editions
{
    /// <summary>
    /// Opens the editions manager when the state machine selects "EditionsManager" as a dialog;
    /// when it signals close, the application goes back to the module in the background.
    /// </summary>
    public class EditionsModule : IModule
    {
        private readonly IDialogService _dialogService;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private EditionsMainViewModel _editionsMainViewModel;
        /// <summary>
        /// Dialog state that opened the current dialog; read on close to decide where the
        /// application returns.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        public EditionsModule(IDialogService dialogService, IStateMachineClientApplication stateMachineClientApplication)
        {
            _dialogService = dialogService;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public void Initialize()
        {
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnModuleInDialogSelectedState,
                state => state.AppModule == EditionsMainViewModel.ApplikationModuleName);
        }

        private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
        {
            // Repeats the subscription filter and also ignores a null state.
            if (state == null || state.AppModule != EditionsMainViewModel.ApplikationModuleName)
            {
                return;
            }

            _lastDialogState = state;
            _editionsMainViewModel = new EditionsMainViewModel();
            // Refreshed before the handler is attached, so change notifications from the initial
            // load never reach OnPropertyChanged.
            _editionsMainViewModel.Refresh();
            _editionsMainViewModel.PropertyChanged += OnPropertyChanged;
            _dialogService.ShowModalDialog<EditionsWindow>(null, _editionsMainViewModel, DialogResizeModus.CanResize);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property change, or a close signal that turns false, leaves the dialog
            // open.
            if (e.PropertyName != EditionsMainViewModel.CloseSignalChanged || !_editionsMainViewModel.CloseSignal)
            {
                return;
            }

            // Unhooked before Dispose so the disposed model cannot call back into this handler.
            _editionsMainViewModel.PropertyChanged -= OnPropertyChanged;
            _editionsMainViewModel.Dispose();
            _editionsMainViewModel = null;

            // With an empty BackgroundAppModule the application waits for input. With a background
            // module and View "Portal" it reopens that module in the portal. Any other view opens
            // it as a project module.
            if (string.IsNullOrEmpty(_lastDialogState.BackgroundAppModule))
            {
                _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }
            else if (_lastDialogState.View == "Portal")
            {
                _stateMachineClientApplication.Process(new PortalModuleSelectedTechMessage(this, _lastDialogState.BackgroundAppModule));
            }
            else
            {
                _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, _lastDialogState.BackgroundAppModule));
            }
        }
    }
}
