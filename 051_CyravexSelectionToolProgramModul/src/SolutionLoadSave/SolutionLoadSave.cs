using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.Views;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave
{
	/// <summary>
	/// Registers the project browser of the portal under "SolutionLoadSave" and opens the load and
	/// save popup when the state machine selects that module as a dialog; afterwards the
	/// application goes back to the module the dialog was opened from.
	/// </summary>
	public class SolutionLoadSave : IModule, IActivatableModule
	{
		private readonly IMessenger _messenger;
		private readonly INavigationManager _navigationManager;
		private readonly IPopupService _popupService;
		private readonly IStateMachineClientApplication _stateMachineClientApplication;
		private readonly ITextProvider<string> _textProvider;
		private MasterViewModel _masterViewModel;

		public SolutionLoadSave(INavigationManager navigationManager, IMessenger messenger, IPopupService popupService,
			IStateMachineClientApplication stateMachineClientApplication, ITextProvider<string> textProvider)
		{
			_navigationManager = navigationManager;
			_messenger = messenger;
			_popupService = popupService;
			_stateMachineClientApplication = stateMachineClientApplication;
			_textProvider = textProvider;
		}

		public bool Active { get; private set; }

		public void Initialize()
		{
			_masterViewModel = new MasterViewModel();
			_navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);
			_stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState,
				state => state.AppModule == MasterViewModel.ApplikationModuleName);
			_stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnModuleInDialogSelectedState,
				state => state.AppModule == MasterViewModel.ApplikationModuleName);
			_messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
				message => message.AppModule == MasterViewModel.ApplikationModuleName);
		}

		/// <summary>
		/// The project action of the command; Open when none is given.
		/// </summary>
		private static LoadSaveActions GetLoadSaveAction(object[] arguments)
		{
			switch (arguments?.OfType<ProjectActions>().FirstOrDefault())
			{
				case ProjectActions.Save:
					return LoadSaveActions.Save;
				case ProjectActions.SaveAs:
					return LoadSaveActions.SaveAs;
				default:
					return LoadSaveActions.Open;
			}
		}

		/// <summary>
		/// The preferred platform of the command as the browser's tab; none when the user chooses.
		/// </summary>
		private static FileTypes? GetFileType(object[] arguments)
		{
			switch (arguments?.OfType<TargetPlattform>().FirstOrDefault())
			{
				case TargetPlattform.Cloud:
					return FileTypes.Cloud;
				case TargetPlattform.Local:
					return FileTypes.Local;
				default:
					return null;
			}
		}

		private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
		{
			if (message.AppModule == MasterViewModel.ApplikationModuleName)
			{
				_masterViewModel.Reset();
			}
		}

		/// <summary>
		/// Save and Close are done without the popup; Open and Save As show the browser. A
		/// cancelled popup is announced, so the command that opened it knows.
		/// </summary>
		private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
		{
			if (state == null || state.AppModule != MasterViewModel.ApplikationModuleName)
			{
				return;
			}

			var arguments = state.AdditionalInformation as object[];
			var popupViewModel = new LoadSavePopupViewModel(_textProvider);
			var loadSaveAction = popupViewModel.InitLoadSaveDialog(GetLoadSaveAction(arguments), GetFileType(arguments));
			if (loadSaveAction == LoadSaveActions.Open || loadSaveAction == LoadSaveActions.SaveAs)
			{
				popupViewModel.DefineModuleName(loadSaveAction);
				var result = _popupService.ShowModal<LoadSavePopup>(popupViewModel);
				if (result.ResultState == PopupCloseStates.Cancel)
				{
					_messenger.Publish(new LoadSaveCancelledTechMessage(this));
				}
			}

			popupViewModel.Dispose();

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

		private void OnModuleInPortalSelectedState(ModuleInPortalSelectedState state)
		{
			if (state.AppModule == MasterViewModel.ApplikationModuleName)
			{
				_masterViewModel.Refresh();
			}
		}
	}
}
