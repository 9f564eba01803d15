/*
 * Shows a modal accessory-import dialog when the client state machine enters a dialog state for
 * this module, and hands control back when the dialog closes. Initialize subscribes a handler that
 * is filtered on the view model's module name. The handler checks the device list carried in
 * AdditionalInformation, stores the state, builds the view model, listens for its close signal and
 * shows the window. On the close signal the module detaches and disposes the view model, then uses
 * the stored state to send the state machine to a project or portal view or back to waiting for
 * input. Initialize must run before any such state arrives.
 */
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.Windows.Prism;
using System.Collections.Generic;
using System.ComponentModel;
using Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport.View;
using Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport.ViewModel;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport
{
    public class HwConfigAccessoryImportModule : IModule
    {
        private readonly IDialogService _dialogService;
        private readonly IMessenger _messenger;
        private readonly IProductService _productService;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// Holds the open dialog's view model from the moment it is created until its close signal;
        /// null before the first dialog and after each close.
        /// </summary>
        private HwConfigAccessoryImportViewModel _ddsViewModel;
        /// <summary>
        /// The state that opened the latest dialog, read on close to choose the next step; closing
        /// does not clear it.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        public HwConfigAccessoryImportModule(IMessenger messenger, IDialogService dialogService,
            IProductService productService, IStateMachineClientApplication stateMachineClientApplication)
        {
            _messenger = messenger;
            _dialogService = dialogService;
            _productService = productService;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public void Initialize()
        {
            // The predicate limits delivery to states for this module's name, and the handler
            // repeats the same test.
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(
                OnHwConfigAccessoryImportModuleSelectedState,
                state => state.AppModule == HwConfigAccessoryImportViewModel.ApplikationModuleName);
        }

        /// <summary>
        /// Only the close signal is handled. Detaching and nulling the view model leaves the module
        /// ready for the next state, which builds a fresh instance.
        /// </summary>
        private void OnDdModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case HwConfigAccessoryImportViewModel.CloseSignalChanged:
                    _ddsViewModel.PropertyChanged -= OnDdModelPropertyChanged;
                    _ddsViewModel.Dispose();
                    _ddsViewModel = null;

                    // A return to a background view needs a non-empty background module other than
                    // "OrderList". For example, background "Project" with View "Portal" sends the
                    // portal message. The null-conditional covers a close before any state was
                    // stored.
                    if (!string.IsNullOrEmpty(_lastDialogState?.BackgroundAppModule) &&
                        _lastDialogState.BackgroundAppModule != "OrderList")
                    {
                        switch (_lastDialogState.View)
                        {
                            case "Project":
                                // A View other than "Project" or "Portal" matches no case, so no
                                // message is sent at all.
                                _stateMachineClientApplication.Process(new Base.SelectionTool.Message.ProjectModuleSelectedTechMessage(this, "ProjectDeviceProperties"));
                                break;

                            case "Portal":
                                _stateMachineClientApplication.Process(new Base.SelectionTool.Message.PortalModuleSelectedTechMessage(this, "ProjectDeviceProperties"));
                                break;
                        }
                    }
                    else
                    {
                        // Used when there is no background module or it is "OrderList".
                        _stateMachineClientApplication.Process(
                            new Base.SelectionTool.Message.ApplicationWaitingForInputMessage(this));
                    }

                    break;
            }
        }

        private void OnHwConfigAccessoryImportModuleSelectedState(ModuleInDialogSelectedState state)
        {
            if (state.AppModule == HwConfigAccessoryImportViewModel.ApplikationModuleName)
            {
                if (null == state.AdditionalInformation)
                {
                    throw new HwConfigAccessoryImportException("state AdditionalInformation is null");
                }

                // Both checks throw before anything is stored or shown, so a rejected state leaves
                // _lastDialogState at its previous value.
                if (!(state.AdditionalInformation is IEnumerable<HwConfigImportDevice> devices))
                {
                    throw new HwConfigAccessoryImportException(
                        "AdditionalInformation is not of type IEnumerable<HwConfigImportDevice>");
                }

                // Stored before the window opens so the close handler can read the state that
                // opened it.
                _lastDialogState = state;
                _ddsViewModel = new HwConfigAccessoryImportViewModel(_messenger, _productService, devices);

                // Subscribed before the window is shown, so a close signal raised while it is open
                // reaches this module.
                _ddsViewModel.PropertyChanged += OnDdModelPropertyChanged;
                _dialogService.ShowModalDialog<HwConfigAccessoryImportWindow>(null, _ddsViewModel,
                    DialogResizeModus.FixedSizeOfModel);
            }
            else
            {
                // For another module's state, any view model still held is disposed, while the
                // field and the handler subscription stay as they are.
                _ddsViewModel?.Dispose();
            }
        }
    }
}
