/*
 * Shows the mail viewer in a modal popup when the application state machine selects its dialog,
 * then routes the application onward. The constructor takes its services from the global service
 * locator instead of through parameters, so the locator must be set up before the module is
 * created. The handler builds a view model from the state's extra information and shows it. Once
 * the popup returns it disposes the view model and sends the state machine a message based on the
 * background module and the view.
 */
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Text;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.SendMailViewer.ViewModels;
using Cyravex.SelectionTool.Program.Modules.SendMailViewer.Views;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.SendMailViewer
{
    /// <summary>
    /// Shows the mail viewer when the application state machine selects the "SendMailViewer"
    /// dialog, and afterwards hands control back to the module that was in the background.
    /// </summary>
    public class SendMailViewerModule : IModule
    {
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IMessenger _messenger;
        private readonly IPopupService _popupService;

        public SendMailViewerModule()
        {
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _messenger = ServiceLocator.Current.GetInstance<IMessenger>();
            _popupService = ServiceLocator.Current.GetInstance<IPopupService>();
        }

        public void Initialize()
        {
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnSendMailViewerModuleSelectedState,
                state => state.AppModule == SendMailViewerViewModel.ApplicationModuleName);
        }

        private void OnSendMailViewerModuleSelectedState(ModuleInDialogSelectedState state)
        {
            // AdditionalInformation must be an object array: any other type throws
            // InvalidCastException at this cast, while null is passed on to the view model.
            SendMailViewerViewModel viewModel = new SendMailViewerViewModel((object[])state.AdditionalInformation, _textAppComponent, _messenger);
            // ShowModal blocks until the mail was sent or the viewer cancelled.
            _popupService.ShowModal<SendMailViewerView>(viewModel);
            // Disposed only after ShowModal has returned, so the view never works with a disposed
            // model.
            viewModel.Dispose();

            Message message;
            // A background module with View "Portal" gives a portal selection message, and with
            // "Project" a project selection message. An unknown view, or no background module at
            // all, makes the application wait for input.
            if (string.IsNullOrEmpty(state.BackgroundAppModule))
                message = new ApplicationWaitingForInputMessage(this);
            else if (state.View == "Project")
                message = new ProjectModuleSelectedTechMessage(this, state.BackgroundAppModule);
            else if (state.View == "Portal")
                message = new PortalModuleSelectedTechMessage(this, state.BackgroundAppModule);
            else
                message = new ApplicationWaitingForInputMessage(this);

            _stateMachineClientApplication.Process(message);
        }
    }
}
