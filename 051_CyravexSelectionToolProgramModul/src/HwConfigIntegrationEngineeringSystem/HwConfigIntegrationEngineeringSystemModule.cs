/*
 * Opens a fixed-size modal dialog in which the user sets how HW Config devices are integrated into
 * the engineering system, driven by the application state machine. Initialize subscribes to dialog
 * selection states for this module's name. The handler turns the state's AdditionalInformation
 * into a device sequence, remembers the state, and shows a view model built with the messenger and
 * product services. Any close signal notification from that view model disposes it and tells the
 * state machine where to go next, based on the remembered state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem.View;
using Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem.ViewModel;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem
{
    /// <summary>
    /// Asks, for the devices of a HW Config export, how they are integrated into the engineering
    /// system, when the state machine selects "HwConfigIntegrationEngineeringSystem" as a dialog;
    /// afterwards the application goes back to the module in the background.
    /// </summary>
    public class HwConfigIntegrationEngineeringSystemModule : IModule
    {
        private readonly IDialogService _dialogService;
        private readonly IMessenger _messenger;
        private readonly IProductApplicationService _productApplicationService;
        private readonly IProductService _productService;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// View model of the dialog now open; null before the first dialog and after each close.
        /// </summary>
        private HwConfigIntegrationEngineeringSystemViewModel _ddsViewModel;
        /// <summary>
        /// State that opened the current dialog; its BackgroundAppModule decides the follow-up
        /// message on close.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        public HwConfigIntegrationEngineeringSystemModule(IMessenger messenger, IDialogService dialogService,
            IProductApplicationService productApplicationService, IProductService productService,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            _messenger = messenger;
            _dialogService = dialogService;
            _productApplicationService = productApplicationService;
            _productService = productService;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public void Initialize()
        {
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(
                OnHwConfigIntegrationEngineeringSystemModuleSelectedState,
                state => state.AppModule == HwConfigIntegrationEngineeringSystemViewModel.ApplikationModuleName);
        }

        private void OnDdModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the editions module, any notification for the close signal closes the dialog,
            // without reading the signal's value.
            if (e.PropertyName != HwConfigIntegrationEngineeringSystemViewModel.CloseSignalChanged)
            {
                return;
            }

            // Unhooked first so the disposed view model cannot call this handler again.
            _ddsViewModel.PropertyChanged -= OnDdModelPropertyChanged;
            _ddsViewModel.Dispose();
            _ddsViewModel = null;

            // The null-conditional covers a close that happens before any state was stored. A
            // background module always goes back as a project module here, never to the portal.
            if (!string.IsNullOrEmpty(_lastDialogState?.BackgroundAppModule))
            {
                _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, _lastDialogState.BackgroundAppModule));
            }
            else
            {
                _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }
        }

        /// <summary>
        /// The state carries the devices of one network, or a single device.
        /// </summary>
        private void OnHwConfigIntegrationEngineeringSystemModuleSelectedState(ModuleInDialogSelectedState state)
        {
            // Repeats the subscription filter, so a state for another module is ignored.
            if (state.AppModule != HwConfigIntegrationEngineeringSystemViewModel.ApplikationModuleName)
            {
                return;
            }

            // A single Device is wrapped in a one-element array, and a device sequence is used as
            // is. Anything else, null included, leaves devices null and throws below.
            var devices = state.AdditionalInformation as IEnumerable<Device>;
            if (state.AdditionalInformation is Device device)
            {
                devices = new[] { device };
            }

            if (devices == null)
            {
                throw new HwConfigIntegrationEngineeringSystemException("AdditionalInformation is neither a device nor of type IEnumerable<Device>");
            }

            // Stored only after validation, so a rejected state leaves the previous state and view
            // model untouched.
            _lastDialogState = state;
            _ddsViewModel = new HwConfigIntegrationEngineeringSystemViewModel(_messenger, _productApplicationService, _productService, devices);
            _ddsViewModel.PropertyChanged += OnDdModelPropertyChanged;
            _dialogService.ShowModalDialog<HwConfigIntegrationEngineeringSystemWindow>(null, _ddsViewModel,
                DialogResizeModus.FixedSizeOfModel);
        }
    }
}
