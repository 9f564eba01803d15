/*
 * Wires the projects page into navigation and keeps its view model in step with the application
 * state. Initialize creates one view model that lives as long as the module and registers it under
 * the module name. It also subscribes to the portal selection state and to the unselected message,
 * both filtered to that name. Selection refreshes the view model and unselection resets it.
 * Initialize must run before either arrives, because both handlers use the view model it creates.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.Projects.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.Projects
{
	/// <summary>
	/// Registers the projects page with navigation, refreshes it when the state machine selects
	/// "Projects" in the portal and resets it when that module is unselected.
	/// </summary>
	public class ProjectsModule : IModule, IActivatableModule
	{
		private readonly IMessenger _messenger;
		private readonly INavigationManager _navigationManager;
		private readonly IStateMachineClientApplication _stateMachineClientApplication;
		/// <summary>
		/// Created once in Initialize and reused for every selection, so Refresh and Reset always
		/// act on the registered instance.
		/// </summary>
		private MasterViewModel _masterViewModel;

		public ProjectsModule(INavigationManager navigationManager, IMessenger messenger,
			IStateMachineClientApplication stateMachineClientApplication)
		{
			_navigationManager = navigationManager;
			_messenger = messenger;
			_stateMachineClientApplication = stateMachineClientApplication;
		}

		public bool Active { get; private set; }

		public void Initialize()
		{
			_masterViewModel = new MasterViewModel();
			_navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);
			_stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState,
				state => state.AppModule == MasterViewModel.ApplikationModuleName);
			_messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
				message => message.AppModule == MasterViewModel.ApplikationModuleName);
		}

		private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
		{
			// Repeats the subscription filter, so a message for another module leaves the view
			// model as it is.
			if (message.AppModule == MasterViewModel.ApplikationModuleName)
			{
				_masterViewModel.Reset();
			}
		}

		private void OnModuleInPortalSelectedState(ModuleInPortalSelectedState state)
		{
			// Same double check as for unselection; only this module's name triggers a refresh.
			if (state.AppModule == MasterViewModel.ApplikationModuleName)
			{
				_masterViewModel.Refresh();
			}
		}
	}
}
