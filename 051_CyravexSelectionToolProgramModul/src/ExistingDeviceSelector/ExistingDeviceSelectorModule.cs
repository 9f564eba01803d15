using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.ExistingDeviceSelector.View;
using Cyravex.SelectionTool.Program.Modules.ExistingDeviceSelector.ViewModel;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.ExistingDeviceSelector
{
    /// <summary>
    ///     The existing device selector module.
    /// </summary>
    public class ExistingDeviceSelectorModule : IActivatableModule
    {
        #region Fields

        /// <summary>
        ///     A reference to the dialog service.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        ///     A reference to the messaging instance.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        ///     This field stores a reference to the navigation manager. The navigation manager supports view activation in a
        ///     region.
        /// </summary>
        private readonly INavigationManager _navigationManager;

        /// <summary>
        ///     A reference to the state machine.
        /// </summary>
        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        /// <summary>
        ///     This field stores the view-model for the existing device selector module.
        /// </summary>
        private ExistingDeviceSelectorViewModel _existingDeviceSelectorViewModel;

        /// <summary>
        ///     This field stores a reference to the last dialog state, the last application module used.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        /// <summary>
        ///     A reference to the product service.
        /// </summary>
        private readonly IProductService _productService;

        /// <summary>
        ///     A reference to the locale component.
        /// </summary>
        private readonly ILocaleAppComponent _localeAppComponent;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ExistingDeviceSelectorModule" /> class.
        /// </summary>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="messenger">A messenger instance.</param>
        /// <param name="dialogService">The dialog service.</param>
        public ExistingDeviceSelectorModule(
            INavigationManager navigationManager,
            IMessenger messenger,
            IDialogService dialogService,
            IProductService productService,
            ILocaleAppComponent localeAppComponent)
        {
            this._navigationManager = navigationManager;
            this._messenger = messenger;
            this._dialogService = dialogService;
            this._productService = productService;
            this._localeAppComponent = localeAppComponent;
            // Resolved through the service locator rather than the constructor, unlike the other
            // dependencies.
            this._stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();

            // The module is active from construction and nothing shown resets it.
            this.Active = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Return a predicate for the filtering of module states. The element will be processed only when the result is true.
        ///     The predicate prevents that the client will be triggered because of the need of other applications.
        /// </summary>
        private static Predicate<ModuleInDialogSelectedState> SubscriptionFilter
        {
            get
            {
                // The cast assumes every dialog state passed to this filter is an
                // ApplicationModuleSelectedState; otherwise it throws.
                return
                    state =>
                    ((ApplicationModuleSelectedState)state).AppModule == ExistingDeviceSelectorViewModel.ApplikationModuleName;
            }
        }

        #endregion Properties

        #region Methods

        #region Interface Implementations

        public bool Active { get; private set; }

        /// <summary>
        ///     Notifies the module that it has be initialized.
        /// </summary>
        public void Initialize()
        {
            // Only states for this module's name reach the handler; the handler checks the name
            // again.
            this._stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(
                this.OnModuleInDialogSelectedState,
                SubscriptionFilter);
        }

        #endregion Interface Implementations

        /// <summary>
        ///     Disposes the device selector area.
        /// </summary>
        private void DisposeDeviceSelectorArea()
        {
            if (this._existingDeviceSelectorViewModel == null)
            {
                return;
            }

            // Handlers are detached before disposing so a late signal cannot reenter this module
            // with a null view-model.
            this._existingDeviceSelectorViewModel.CloseSignal -= this.OnExistingDeviceSelectorFinish;
            this._existingDeviceSelectorViewModel.CancelSignal -= this.OnExistingDeviceSelectorCancel;
            this._existingDeviceSelectorViewModel.ToBeClosed = true;
            this._existingDeviceSelectorViewModel.Dispose();
            this._existingDeviceSelectorViewModel = null;
        }

        /// <summary>
        ///     Method gets executed if the user cancels the selection of an existing device.
        /// </summary>
        private void OnExistingDeviceSelectorCancel()
        {
            // A result message without device or name tells subscribers the selection was
            // cancelled.
            var message = new SelectExistingDeviceResultTechMessage(this);
            // The result is published before the state machine moves back, the reverse order of
            // the finish path.
            this.SendResultMessageMessage(message);
            if (null != this._lastDialogState && !string.IsNullOrEmpty(this._lastDialogState.BackgroundAppModule))
            {
                // Only "Project" and "Portal" views restore a background module; any other view
                // with a background module leads to no state change at all.
                if (this._lastDialogState.View == "Project")
                {
                    this._stateMachineClientApplication.Process(
                        new ProjectModuleSelectedTechMessage(this, this._lastDialogState.BackgroundAppModule));
                }
                else if (this._lastDialogState.View == "Portal")
                {
                    this._stateMachineClientApplication.Process(
                        new PortalModuleSelectedTechMessage(this, this._lastDialogState.BackgroundAppModule));
                }
            }
            else
            {
                this._stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }
        }

        /// <summary>
        ///     Method gets executed if the user succeed the device selection.
        /// </summary>
        private void OnExistingDeviceSelectorFinish()
        {
            // The state machine is restored first, while the view-model is still alive, because
            // the result below is read from it.
            if (null != this._lastDialogState && !string.IsNullOrEmpty(this._lastDialogState.BackgroundAppModule))
            {
                if (this._lastDialogState.View == "Project")
                {
                    this._stateMachineClientApplication.Process(
                        new ProjectModuleSelectedTechMessage(this, this._lastDialogState.BackgroundAppModule));
                }
                else if (this._lastDialogState.View == "Portal")
                {
                    this._stateMachineClientApplication.Process(
                        new PortalModuleSelectedTechMessage(this, this._lastDialogState.BackgroundAppModule));
                }
            }
            else
            {
                this._stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }

            SelectExistingDeviceResultTechMessage message;

            var selectedDevice = this._existingDeviceSelectorViewModel.SelectedDevice;
            // An existing device is only used when that option is chosen and a device is selected;
            // otherwise the trimmed name is sent.
            if (this._existingDeviceSelectorViewModel.AddIntoExistingDevice && null != selectedDevice)
            {
                message = new SelectExistingDeviceResultTechMessage(this)
                              {
                                  Device = selectedDevice
                              };
            }
            else
            {
                message = new SelectExistingDeviceResultTechMessage(this)
                              {
                                  DeviceName = this._existingDeviceSelectorViewModel.DeviceName.Trim()
                              };
            }

            this.SendResultMessageMessage(message);
        }

        /// <summary>
        ///     Method gets called if an application modul gets the state <code>ModuleInDialogSelectedState</code>.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
        {
            if (null == state
                || ((ApplicationModuleSelectedState)state).AppModule
                != ExistingDeviceSelectorViewModel.ApplikationModuleName)
            {
                return;
            }

            // Stored before the argument check, so cancel and finish can restore the previous view
            // even when no dialog opens.
            this._lastDialogState = state;

            var args = ((ApplicationModuleSelectedState)state).AdditionalInformation as object[];

            if (args == null)
            {
                // Without an argument array no dialog is shown and no result message will be
                // published.
                return;
            }

            // First() throws when the arguments contain no string or no device sequence; both are
            // required.
            var deviceTypeId = args.OfType<string>().First();
            var existingDevices = args.OfType<IEnumerable<Device>>().First();
            var text = this._productService.GetTextShort(deviceTypeId, this._localeAppComponent.CurrentCulture);
            // Falls back to the raw device type id when no short text exists for the current
            // culture.
            var suggestedDevice = string.IsNullOrEmpty(text) ? deviceTypeId : text;

            this._existingDeviceSelectorViewModel =
                new ExistingDeviceSelectorViewModel(
                suggestedDevice,
                    existingDevices);

            this._existingDeviceSelectorViewModel.CloseSignal += this.OnExistingDeviceSelectorFinish;
            this._existingDeviceSelectorViewModel.CancelSignal += this.OnExistingDeviceSelectorCancel;
            // Init registers the commands, so it must run before the dialog binds to them.
            this._existingDeviceSelectorViewModel.Init();

            // Modal call; the view-model may already be disposed when it returns, since the
            // signals fire during the dialog.
            this._dialogService.ShowModalDialog<ExistingDeviceSelectorWindow>(
              null,
              this._existingDeviceSelectorViewModel,
              DialogResizeModus.None);
        }

        private void SendResultMessageMessage(SelectExistingDeviceResultTechMessage message)
        {
            // Closes the wizard view with the view-model before disposing it, so the view-model
            // must still be set here.
            ServiceLocator.Current.GetInstance<IConfigurationWizardService>()
                          .SendMessage(MessageTypes.Close, this._existingDeviceSelectorViewModel, null);
            this.DisposeDeviceSelectorArea();
            // Published last, after the dialog is closed and the view-model released.
            this._messenger.Publish(message);
        }

        #endregion Methods
    }
}
