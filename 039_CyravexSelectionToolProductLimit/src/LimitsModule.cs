using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.Limits.Printing;
using Cyravex.SelectionTool.Product.Limits.ViewModel;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.Limits
{
	/// <summary>
	/// Registers the limits view model with navigation and the limits print providers; the view model
	/// is refreshed when the limits module is selected in a project or in the portal and reset when
	/// it is left.
	/// </summary>
	public class LimitsModule : IActivatableModule
	{
		#region Fields

		private readonly IMessenger _messenger;

		private readonly INavigationManager _navigationManager;

		private readonly IStateMachineClientApplication _stateMachineClientApplication;

		private LimitsViewModel _limitsViewModel;

		#endregion

		#region Ctor

		public LimitsModule(INavigationManager navigationManager, IMessenger messenger, IStateMachineClientApplication stateMachineClientApplication)
		{
			_navigationManager = navigationManager;
			_messenger = messenger;
			_stateMachineClientApplication = stateMachineClientApplication;
		}

		#endregion

		#region Properties

		public bool Active { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// The print providers share a view model of their own, so printing another device leaves the
		/// items of the shown device alone.
		/// </summary>
		public void Initialize()
		{
			_limitsViewModel = ServiceLocator.Current.GetInstance<LimitsViewModel>();
			_navigationManager.RegisterModule(LimitsViewModel.ApplikationModuleName, _limitsViewModel);

			var printViewModel = ServiceLocator.Current.GetInstance<LimitsViewModel>();
			var printingService = ServiceLocator.Current.GetInstance<IPrintingService>();
			printingService.Manager.Attach(new LimitsPrintProvider(printViewModel));
			printingService.Manager.Attach(new LimitsDetailsPrintProvider(printViewModel));

			_stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleSelectedState, state => state.AppModule == LimitsViewModel.ApplikationModuleName);
			_stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleSelectedState, state => state.AppModule == LimitsViewModel.ApplikationModuleName);
			_messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => message.AppModule == LimitsViewModel.ApplikationModuleName);
		}

		private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
		{
			Active = false;
			_limitsViewModel.Reset();
		}

		private void OnModuleSelectedState(ApplicationModuleSelectedState state)
		{
			Active = true;
			_limitsViewModel.Refresh();
		}

		#endregion
	}
}
