/*
 * Wires the options screen into the application. Initialize builds one MasterViewModel, registers
 * it with the navigation manager under the module name, and subscribes to two state-machine states
 * and two messenger messages, each filtered to that name. Portal selection only refreshes the view
 * model. Dialog selection refreshes it, shows it in a modal popup, resets it and then hands
 * control back to a portal or project module. All handlers share the single view model, so
 * Initialize must run before any of them.
 */
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.DesignPatterns;
using Cyravex.SelectionTool.Program.Modules.Options.Views;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.SelectionTool.Program.Modules.Options.ViewModels;

namespace Cyravex.SelectionTool.Program.Modules.Options
{
    // ReSharper disable once UnusedMember.Global
    public class OptionsModule : IActivatableModule
    {
        /// <summary>
        /// Services are resolved from the global locator when the instance is constructed, so the
        /// locator must be set up before the module is created.
        /// </summary>
        private readonly IStateMachineClientApplication _applicationStateClient =
            ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();

        private readonly IMessenger _messenger = ServiceLocator.Current.GetInstance<IMessenger>();
        private readonly INavigationManager _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();

        private readonly IPopupService _popupService = ServiceLocator.Current.GetInstance<IPopupService>();

        #region Fields

        /// <summary>
        /// Created in Initialize and reused by every handler; it is null until Initialize runs.
        /// </summary>
        private MasterViewModel _masterViewModel;

        #endregion

        #region Implementation of IModule

        /// <summary>
        /// Notifies the module that it has been initialized.
        /// </summary>
        public void Initialize()
        {
            _masterViewModel = new MasterViewModel();

            // Registration uses the same name constant that every subscription filter below
            // compares against.
            _navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

            //Subscribe
            _applicationStateClient.Subscribe<ModuleInPortalSelectedState>(
                OnModuleInPortalSelectedState,
                state => state.AppModule == MasterViewModel.ApplikationModuleName);

            // Dialog selection is routed to the handler that shows the popup, unlike the portal
            // selection above.
            _applicationStateClient.Subscribe<ModuleInDialogSelectedState>(
                OnModuleInProjectSelectedState,
                state => state.AppModule == MasterViewModel.ApplikationModuleName);

            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                                                                 message =>
                                                                 message.AppModule == MasterViewModel.ApplikationModuleName);

            // A sub-module request only switches tabs; it does not refresh or rebuild them.
            _messenger.Subscribe<SelectSubmoduleTechMessage>(OnSubModuleSelectedTechMessage,
                                                             message =>
                                                             message.AppModule == MasterViewModel.ApplikationModuleName);
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // Repeats the name check of the subscription filter before disposing and clearing the
            // tabs.
            if(message.AppModule == MasterViewModel.ApplikationModuleName)
            {
                _masterViewModel.Reset();
            }
        }

        private void OnModuleInPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // Null states and states for other modules are ignored; this mirrors the subscription
            // filter.
            if (state == null || state.AppModule != MasterViewModel.ApplikationModuleName)
            {
                return;
            }

            _masterViewModel.Refresh();
        }

        private void OnModuleInProjectSelectedState(ModuleInDialogSelectedState state)
        {
            if (state == null || state.AppModule != MasterViewModel.ApplikationModuleName)
            {
                return;
            }

            _masterViewModel.Refresh();

            // The wrapper only carries the master view model into the popup view.
            var popupViewModel = new PopupWrapperViewModel(_masterViewModel);

            // Tab selection runs after Refresh because Refresh creates the tabs; with a null
            // SubModule the first tab, which Refresh selected, stays selected.
            if (state.SubModule != null)
            {
                _masterViewModel.SelectTab(state.SubModule);
            }

            _popupService.ShowModal<OptionsPopup>(popupViewModel);

            // After ShowModal returns, the tabs are disposed and cleared. The next Refresh then
            // starts from an empty list instead of appending to the old tabs.
            _masterViewModel.Reset();

            // The View string decides where control returns. Exactly "Portal" sends a portal
            // selection for the background module; any other value, null included, sends a project
            // selection.
            if (state.View == "Portal")
            {
                _applicationStateClient.Process(new PortalModuleSelectedTechMessage(this, state.BackgroundAppModule));
            }
            else
            {
                _applicationStateClient.Process(new ProjectModuleSelectedTechMessage(this, state.BackgroundAppModule));
            }
        }

        private void OnSubModuleSelectedTechMessage(SelectSubmoduleTechMessage message)
        {            
            // Selects the tab whose header equals the given name; an unknown name leaves the
            // selection unchanged.
            _masterViewModel.SelectTab(message.SubModuleName);
        }

        /// <summary>
        /// Gets a value indicating whether the module has been activated.
        /// </summary>
        public bool Active { get; }
        
        #endregion
    }
}
