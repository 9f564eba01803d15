/*
 * Hosts the NewDevice module. Initialize builds one MasterViewModel, registers it with the
 * navigation manager, and subscribes to three inputs: module-unselected messages, portal selection
 * states and dialog selection states, each filtered to this module's name. A portal selection
 * refreshes the shared view model in place. A dialog selection fills in the target project and
 * preselection, refreshes, and shows the view model inside a modal popup. Once the popup returns,
 * the view model is reset and, depending on the close state, control goes back to the background
 * module.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.NewDevice.ViewModels;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.NewDevice
{
    public class NewDeviceModule : IActivatableModule
    {
        #region Properties

        /// <summary>
        /// All four services are resolved while the module is being constructed, so
        /// ServiceLocator.Current must already be set up by then.
        /// </summary>
        readonly IMessenger _messenger = ServiceLocator.Current.GetInstance<IMessenger>();
        readonly INavigationManager _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
        readonly IStateMachineClientApplication _applicationStateClient = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        readonly IPopupService _popupService = ServiceLocator.Current.GetInstance<IPopupService>();

        private MasterViewModel _masterViewModel;
        
        #endregion

        #region Members of IActivatableModule

        public bool Active { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize the module
        /// </summary>
        public void Initialize()
        {
            // Initialize must run before any handler below, because every handler works on this
            // single view model instance.
            _masterViewModel = new MasterViewModel();
            _navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                    message => message.AppModule == MasterViewModel.ApplikationModuleName);
            _applicationStateClient.Subscribe<ModuleInDialogSelectedState>(OnModuleInProjectSelectedState, 
                state => state.AppModule == MasterViewModel.ApplikationModuleName);
            _applicationStateClient.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState,
                state => state.AppModule == MasterViewModel.ApplikationModuleName);
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // Reset the masterviewmodel, otherwise the view is added after activated and the searchterm will stay
            if (message.AppModule == MasterViewModel.ApplikationModuleName)
                _masterViewModel.Reset();
        }

        /// <summary>
        /// A portal selection sets no PreferTarget, so Refresh falls back to the project selected
        /// in the business state.
        /// </summary>
        private void OnModuleInPortalSelectedState(ModuleInPortalSelectedState state)
        {
            if (state == null || state.AppModule != MasterViewModel.ApplikationModuleName)
                return;
            // Without additional information, PreCatalogItem becomes null and the catalog opens
            // with no preselected item.
            _masterViewModel.PreCatalogItem = state.AdditionalInformation?.ToString();

            _masterViewModel.Refresh();
        }

        private void OnModuleInProjectSelectedState(ModuleInDialogSelectedState state)
        {
            if (state == null || state.AppModule != MasterViewModel.ApplikationModuleName)
                return;

            _masterViewModel.PreferTarget = state.Identifiable as Business.SelectionTool.Model.Project;
            _masterViewModel.PreCatalogItem = state.AdditionalInformation?.ToString();
            _masterViewModel.Refresh();

            // The popup wraps the same view model whose presenter was just built by Refresh, so
            // both listen to one catalog.
            var popupWrapperViewModel = new PopupWrapperViewModel(_masterViewModel);

            var popupResult = _popupService.ShowModal<Views.NewDevicePopup>(popupWrapperViewModel);

            // Reset runs whatever the outcome, detaching and disposing the catalog presenter
            // before any navigation takes place.
            _masterViewModel.Reset();
            // The wrapper reports ByUser when a catalog item was chosen, and navigation is then
            // left to the view model's device-created handling. Any other close state, such as
            // ByProgram for a finish without an item, falls through to return to the background
            // module.
            if (popupResult.ResultState == PopupCloseStates.ByUser)
                return;

            // A View of "Portal" returns to the background module in the portal; any other value
            // returns to it in the project view.
            if (state.View == "Portal")
                _applicationStateClient.Process(new PortalModuleSelectedTechMessage(this, state.BackgroundAppModule));
            else
                _applicationStateClient.Process(new ProjectModuleSelectedTechMessage(this, state.BackgroundAppModule));
        }

        #endregion
    }
}
