/*
 * Opens the migration wizard whenever the application state machine selects it as a dialog. Each
 * time, a new model and MasterViewModel are built from the injected services and the devices
 * carried by the state. The view model is refreshed, shown modally and reset. A message is then
 * sent back to the state machine: waiting for input when no background module is named, otherwise
 * selection of that module in the portal or in a project. Initialize only sets up the
 * subscription, and no view model survives from one dialog to the next.
 */
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.ViewModels;
using Cyravex.SelectionTool.Product.MigrationWizard.Views.Popups;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Product.MigrationWizard
{
    /// <summary>
    /// Prism module of the migration wizard: when the state machine selects "MigrationWizard" as a
    /// dialog, the wizard is built for the devices handed over with it and shown as a modal popup;
    /// afterwards the application goes back to the module in the background.
    /// </summary>
    public class MigrationWizardModule : IActivatableModule
    {
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ISolutionGraph _solutionGraph;
        private readonly ILogger _logger;
        private readonly IProductService _productService;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IProductApplicationService _productApplicationService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IDeviceFactoryService _deviceFactoryService;
        private readonly IPopupService _popupService;

        public MigrationWizardModule(IStateMachineClientApplication stateMachineClientApplication, ISolutionGraph solutionGraph,
            ILogger logger, IProductService productService, ITextAppComponent textAppComponent,
            IProductApplicationService productApplicationService, ILocaleAppComponent localeAppComponent,
            IDeviceFactoryService deviceFactoryService, IPopupService popupService)
        {
            _stateMachineClientApplication = stateMachineClientApplication;
            _solutionGraph = solutionGraph;
            _logger = logger;
            _productService = productService;
            _textAppComponent = textAppComponent;
            _productApplicationService = productApplicationService;
            _localeAppComponent = localeAppComponent;
            _deviceFactoryService = deviceFactoryService;
            _popupService = popupService;
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            // Only dialog states naming this module's application module name reach the handler.
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnModuleInDialogSelectedState,
                state => state.AppModule == MasterViewModel.ApplikationModuleName);
        }

        /// <summary>
        /// The devices to migrate come as the dialog's additional information.
        /// </summary>
        private MasterViewModel CreateMasterViewModel(IEnumerable<Device> devices)
        {
            // A new model is built on every call, so nothing from an earlier migration carries
            // over.
            var model = new MigrationWizardModel(devices, _solutionGraph, _logger, _productService, _textAppComponent,
                _productApplicationService, _localeAppComponent, _deviceFactoryService, _popupService);
            return new MasterViewModel(model);
        }

        /// <summary>
        /// The popup is modal, so the wizard is reset and the background module selected again only
        /// after it closes.
        /// </summary>
        private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
        {
            // The cast throws InvalidCastException when the additional information is not a
            // sequence of devices; null passes through as null.
            var masterViewModel = CreateMasterViewModel((IEnumerable<Device>)state.AdditionalInformation);
            masterViewModel.Refresh();
            _popupService.ShowModal<MigrationWizardPopup>(masterViewModel);
            masterViewModel.Reset();

            // Example: a background module "Catalog" with View "Portal" sends a
            // PortalModuleSelectedTechMessage for "Catalog". Any other View, including null, sends
            // a ProjectModuleSelectedTechMessage. A null or empty module name sends
            // ApplicationWaitingForInputMessage.
            if (string.IsNullOrEmpty(state.BackgroundAppModule))
            {
                _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }
            else if (state.View == "Portal")
            {
                _stateMachineClientApplication.Process(new PortalModuleSelectedTechMessage(this, state.BackgroundAppModule));
            }
            else
            {
                _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, state.BackgroundAppModule));
            }
        }
    }
}
