/*
 * Connects the IPC configurator screen to the application's navigation and selection events.
 * Initialize creates a single MasterViewModel and registers it with the navigation manager under
 * its module name. It then subscribes so that selecting this module, in a project or in the
 * portal, refreshes the view model, and a technical unselect message resets it. Initialize must
 * run before any of these notifications arrive, because the handlers use the view model it
 * creates.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.Modules.IpcConfigurator.ViewModels;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Product.Modules.IpcConfigurator
{
	public class AppModuleStart : IModule
	{
		private readonly IMessenger _messenger;
		private readonly INavigationManager _navigationManager;
		private readonly IStateMachineClientApplication _stateMachineClientApplication;
		private MasterViewModel _masterViewModel;

		public AppModuleStart(INavigationManager navigationManager, IMessenger messenger)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;

			// Unlike the injected services, this client comes from the global service locator, so
			// ServiceLocator.Current must be set up before the module is constructed.
			_stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
		}

        public void Initialize()
        {
            // The view model is created here and not in the constructor, so _masterViewModel stays
            // null until Initialize has run.
            _masterViewModel = new MasterViewModel();
			_navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

			_stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState, state => state.AppModule == MasterViewModel.ApplikationModuleName);
			_stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState, state => state.AppModule == MasterViewModel.ApplikationModuleName);
			_messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => message.AppModule == MasterViewModel.ApplikationModuleName);
		}

		private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
		{
			// Repeats the subscription filter's module-name test; only a message for this module
			// resets the view model.
			if (message.AppModule == MasterViewModel.ApplikationModuleName)
			{
				_masterViewModel.Reset();
			}
		}

		/// <summary>
		/// Both selection handlers take ApplicationModuleSelectedState, so the project and portal
		/// states share one refresh path.
		/// </summary>
		private void OnModuleInPortalSelectedState(ApplicationModuleSelectedState state)
		{
			RefreshViewModel(state.AppModule);
		}

		private void OnModuleInProjectSelectedState(ApplicationModuleSelectedState state)
		{
			RefreshViewModel(state.AppModule);
		}

		/// <summary>
		/// Only a name equal to ApplikationModuleName triggers Refresh; any other name is ignored.
		/// </summary>
		private void RefreshViewModel(string appModule)
		{
			if (appModule == MasterViewModel.ApplikationModuleName)
			{
				_masterViewModel.Refresh();
			}
		}
	}
}
