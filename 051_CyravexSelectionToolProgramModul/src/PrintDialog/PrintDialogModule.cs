/*
 * Shows the print dialog as a modal popup when the application state machine selects the
 * PrintDialog module, then tells the state machine where to go next. Each selection builds a fresh
 * popup view model, fills it from the state's additional information and background module, and
 * shows it. The follow-up message and the view model reset come after the modal call. The last
 * dialog state is kept in a field so that the message can be built from it.
 */
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.PrintDialog.View;
using Cyravex.SelectionTool.Program.Modules.PrintDialog.ViewModel;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.PrintDialog
{
    public class PrintDialogModule : IModule
    {
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private ModuleInDialogSelectedState _lastDialogState;
        private PrintPopupViewModel _printPopupViewModel;
        private readonly IPopupService _popupService;

        public PrintDialogModule()
        {
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            _popupService = ServiceLocator.Current.GetInstance<IPopupService>();
        }

        public void Initialize()
        {
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnPrintDialogModuleSelectedState,
                state => state.AppModule == "PrintDialog");
        }

        private void OnPrintDialogModuleSelectedState(ModuleInDialogSelectedState state)
        {
            if (state.AppModule != "PrintDialog")
                return;

            // A new view model for each opening, so no selection or panel state carries over from
            // an earlier dialog.
            _printPopupViewModel = new PrintPopupViewModel();
            _lastDialogState = state;
            _printPopupViewModel.Refresh(state.AdditionalInformation, state.BackgroundAppModule);
            _popupService.ShowModal<PrintDialogView>(_printPopupViewModel);

            SendMessageAfterPopupClosed();
            _printPopupViewModel.Reset();
            _printPopupViewModel = null;
        }

        private void SendMessageAfterPopupClosed()
        {
            Message message;

            // With a background module, the view picks the message. View "Portal" with background
            // "PortalStartModule" gives a PortalModuleSelectedTechMessage for that module. An
            // unknown view, or no background module, falls back to
            // ApplicationWaitingForInputMessage.
            if (!string.IsNullOrEmpty(_lastDialogState?.BackgroundAppModule))
            {
                if(_lastDialogState.View == "Project")
                    message = new ProjectModuleSelectedTechMessage(this, _lastDialogState.BackgroundAppModule);
                else if(_lastDialogState.View == "Portal")
                    message = new PortalModuleSelectedTechMessage(this, _lastDialogState.BackgroundAppModule);
                else
                    message = new ApplicationWaitingForInputMessage(this);
            }
            else
            {
                message = new ApplicationWaitingForInputMessage(this);
            }

            _stateMachineClientApplication.Process(message);
        }

    }
}
