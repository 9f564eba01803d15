/*
 * Connects the Sirius configurator to the application. The master view model is built in the
 * constructor, so it already exists when Initialize registers it and subscribes the handlers.
 * Selecting the module in a project or portal sets Active and refreshes the view model with the
 * device from the business state; an unselect message for this module clears Active and resets the
 * view model. All subscriptions are filtered by ApplicationModuleName.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Business.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SiriusConfigurator
{
    /// <summary>
    /// Prism module of the Sirius configurator: registers its master view model with the
    /// navigation under "SiriusConfigurator"; on every selection the view model is refreshed with
    /// the selected device, and it is reset when the module is left.
    /// </summary>
    public class SiriusConfiguratorModule : IActivatableModule
    {
        /// <summary>
        /// Used both as the navigation key and in the filters, so it must match the AppModule
        /// strings carried by the states and messages.
        /// </summary>
        public const string ApplicationModuleName = "SiriusConfigurator";

        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        /// <summary>
        /// Readonly and created in the constructor, so the handlers never find it null.
        /// </summary>
        private readonly MasterViewModel _mainViewModel;

        public SiriusConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication, IStateMachineClientBusiness businessStateMachineClient,
            IChangeTrackingService changeTrackingService, IDialogService dialogService, ILocaleAppComponent localeAppComponent,
            ILogger logger, ITextAppComponent textAppComponent, IInfoWaitingPopUpService waitingPopUpService,
            ICommercialService commercialService, IUserSelectionService userSelectionService,
            IConfigurationWizardService configurationWizardService, IBaseProductService productService, IPopupService popupService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _businessStateMachineClient = businessStateMachineClient;
            // Most of the services are not kept by the module and go only to the view model.
            _mainViewModel = new MasterViewModel(ApplicationModuleName, changeTrackingService, dialogService, localeAppComponent,
                logger, textAppComponent, waitingPopUpService, commercialService, userSelectionService, configurationWizardService,
                productService, popupService);
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            _navigationManager.RegisterModule(ApplicationModuleName, _mainViewModel);

            // Project and portal selections share one handler; the predicate limits both to this
            // module.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            return appModule == ApplicationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // Active is cleared before the reset, so it is already false while the view model
            // resets.
            Active = false;
            _mainViewModel.Reset();
        }

        /// <summary>
        /// The device is handed over on every selection, so the view model does not keep the one of
        /// an earlier selection; without a selected device it asks the user selection service.
        /// </summary>
        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            Active = true;
            // The device is null when the business state is not a DevicesSelectedState.
            _mainViewModel.Refresh((_businessStateMachineClient.GetCurrentState() as DevicesSelectedState)?.Device);
        }
    }
}
