using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Web;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.ProductSearch.ViewModels;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.ProductSearch
{
	/// <summary>
	/// Prism module of the product search: registers its view model with the navigation under
	/// "ProductSearch", refreshes it on the selected project when the module is selected and resets
	/// it when the module is left.
	/// </summary>
	public class ProductSearchModule : IActivatableModule
	{
		private readonly INavigationManager _navigationManager;
		private readonly IMessenger _messenger;
		private readonly IStateMachineClientApplication _stateMachineClientApplication;
		private readonly IStateMachineClientBusiness _businessStateMachineClient;
		private MainViewModel _mainViewModel;
		private readonly System.Func<MainViewModel> _createMainViewModel;

		public ProductSearchModule(ISolutionGraph solutionGraph, IProductService productService, IMessenger messenger,
			INavigationManager navigationManager, ILocaleAppComponent localeAppComponent, IMlfbSearchService mlfbSearchService,
			IStateMachineClientApplication stateMachineClientApplication, IStateMachineClientBusiness businessStateMachineClient,
			ILocaleTextService localeTextService, ILogger logger, IClipboard clipboardService, IStatisticsService statisticsService,
			IConnectionService connectionService, ICommercialService commercialService)
		{
			_navigationManager = navigationManager;
			_messenger = messenger;
			_stateMachineClientApplication = stateMachineClientApplication;
			_businessStateMachineClient = businessStateMachineClient;
			_createMainViewModel = () => new MainViewModel(solutionGraph, productService, messenger, navigationManager,
				localeAppComponent, mlfbSearchService, stateMachineClientApplication, localeTextService, logger, clipboardService,
				statisticsService, connectionService, commercialService);
		}

		public bool Active { get; private set; }

		public void Initialize()
		{
			_mainViewModel = _createMainViewModel();
			_navigationManager.RegisterModule(MainViewModel.ApplikationModuleName, _mainViewModel);

			_stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleSelectedState, state => IsThisModule(state.AppModule));
			_stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleSelectedState, state => IsThisModule(state.AppModule));
			_messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
		}

		private static bool IsThisModule(string appModule)
		{
			return appModule == MainViewModel.ApplikationModuleName;
		}

		private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
		{
			_mainViewModel.Reset();
		}

		/// <summary>
		/// Devices found by the search are created in the project selected at this moment. The text
		/// typed into a search box (ShowGlobalSearchCommand) comes as the state's additional
		/// information and starts the search.
		/// </summary>
		private void OnModuleSelectedState(ApplicationModuleSelectedState state)
		{
			_mainViewModel.CurrentProject = _businessStateMachineClient.GetSelectedProject();
			_mainViewModel.Refresh();
			var searchTerm = state.AdditionalInformation as string;
			if (!string.IsNullOrEmpty(searchTerm))
			{
				_mainViewModel.StartSearch(searchTerm);
			}
		}
	}
}
