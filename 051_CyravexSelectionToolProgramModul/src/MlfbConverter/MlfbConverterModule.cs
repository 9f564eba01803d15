using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.MlfbConverter.ViewModels;
using Cyravex.SelectionTool.Program.Modules.MlfbConverter.Views;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.MlfbConverter
{
    /// <summary>
    /// Checks the order numbers of the graph handed in when the application state machine selects
    /// the "MlfbConverter" dialog: without invalid numbers the empty result is sent at once,
    /// otherwise the converter popup asks for their replacements. Afterwards control goes back to
    /// the module that was in the background.
    /// </summary>
    public class MlfbConverterModule : IModule
    {
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IProductService _productService;
        private readonly IMessenger _messenger;
        private readonly IPopupService _popupService;

        public MlfbConverterModule()
        {
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _messenger = ServiceLocator.Current.GetInstance<IMessenger>();
            _popupService = ServiceLocator.Current.GetInstance<IPopupService>();
        }

        public void Initialize()
        {
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnMlfbConverterModuleSelectedState,
                state => state.AppModule == MlfbConverterViewModel.ApplicationModuleName);
        }

        private void OnMlfbConverterModuleSelectedState(ModuleInDialogSelectedState state)
        {
            MlfbConverterViewModel viewModel = new MlfbConverterViewModel(_messenger);
            IEnumerable<ProductStatus> invalidMlfbs = MlfbHelper.GetInvalidMlfbs(state.AdditionalInformation as ISolutionGraph, _productService);

            // Without invalid numbers the view model has already answered; otherwise ShowModal
            // blocks until the user accepted or cancelled, and the answer was sent from there.
            if (viewModel.Refresh(invalidMlfbs, _productService.GetAllMlfb(EditionsFilterMode.NoEditions).ToList()))
                _popupService.ShowModal<MlfbConverterView>(viewModel);

            viewModel.Reset();
            SendMessageAfterPopupClosed(state);
        }

        private void SendMessageAfterPopupClosed(ModuleInDialogSelectedState state)
        {
            Message message;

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
