/*
 * Collects the services from either constructor and passes them on through a ServiceWrapper.
 * Initialize must run before the popup can be reached through navigation: it builds the view
 * model, registers it and subscribes to the state machine. The subscription turns an about-licence
 * dialog state into a message that opens the options dialog instead.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Windows.Prism;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.SelectionTool.Program.Modules.AboutLicense.Core;
using Cyravex.SelectionTool.Program.Modules.AboutLicense.ViewModels;

namespace Cyravex.SelectionTool.Program.Modules.AboutLicense
{
	/// <summary>
	/// Prism module that builds the startup licence popup and registers it with the navigation
	/// manager under its module name.
	/// It also opens the about dialog when the "AboutLicense" dialog state is asked.
	/// </summary>
	public class StartupLicenseModule : IActivatableModule, IModule
	{
		private readonly IAppSettings _appSettings;
		private readonly ICommercialService _commercialService;
		private readonly IEditionsService _editionsService;
		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly ILogger _logger;
		/// <summary>
		/// Used only in Initialize to register the popup view model.
		/// </summary>
		private readonly INavigationManager _navigationManager;
		private readonly IProductService _productService;
		private readonly IShortcutService _shortcutService;
		private readonly IStatisticsService _statisticsService;
		private readonly ITextAppComponent _textAppComponent;
		/// <summary>
		/// Filled either by Initialize or by the first read of the StartupLicenseViewModel
		/// property, whichever comes first.
		/// </summary>
		private StartupLicenseViewModel _startupLicenseViewModel;

		#region Constructor

		/// <summary>
		/// Resolves every dependency from ServiceLocator.Current at construction time, so the
		/// locator must already supply all ten services when the module is created.
		/// </summary>
		public StartupLicenseModule()
		{
			_navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
			_logger = ServiceLocator.Current.GetInstance<ILogger>();
			_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
			_appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
			_commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
			_editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
			_productService = ServiceLocator.Current.GetInstance<IProductService>();
			_shortcutService = ServiceLocator.Current.GetInstance<IShortcutService>();
			_statisticsService = ServiceLocator.Current.GetInstance<IStatisticsService>();
			_textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
		}

		/// <summary>
		/// Takes the same services explicitly and stores them without checks, so a null argument
		/// only shows up when the wrapper or the view model uses that service.
		/// </summary>
		public  StartupLicenseModule(
			INavigationManager navigationManager,
			ILogger logger,
			ILocaleAppComponent localeAppComponent,
			IAppSettings appSettings,
			ICommercialService commercialService,
			IEditionsService editionsService,
			IProductService productService,
			IShortcutService shortcutService,
			IStatisticsService statisticsService,
			ITextAppComponent textAppComponent)
		{
			_navigationManager = navigationManager;
			_logger = logger;
			_localeAppComponent = localeAppComponent;
			_appSettings = appSettings;
			_commercialService = commercialService;
			_editionsService = editionsService;
			_productService = productService;
			_shortcutService = shortcutService;
			_statisticsService = statisticsService;
			_textAppComponent = textAppComponent;
		}

		#endregion

			#region general properties

			public bool Active { get; private set; }
		
		public StartupLicenseViewModel StartupLicenseViewModel
		{
			get
			{
				// Lazily creates the view model with a fresh wrapper if the property is read
				// before Initialize; Initialize later assigns the field directly, so a view model
				// created here would be replaced.
				return _startupLicenseViewModel ??
					   (_startupLicenseViewModel = new StartupLicenseViewModel(CreateServiceWrapper()));
			}
		}

		/// <summary>
		/// Each call returns a new wrapper, but all wrappers share the services held in this
		/// module's fields.
		/// </summary>
		private ServiceWrapper CreateServiceWrapper()
		{
			return new ServiceWrapper(_appSettings, _commercialService, _editionsService, _localeAppComponent,
				_productService, _shortcutService, _statisticsService, _textAppComponent, _logger);
		}

		#endregion

		#region IModule members

		/// <summary>
		/// Registers under the constant "StartupLicense"; inside this class the name
		/// StartupLicenseViewModel resolves to the type when reading that constant, so registering
		/// does not run the lazy property getter. The subscription filter passes only states whose
		/// AppModule equals ModuleNames.AboutLicense.
		/// </summary>
		public void Initialize()
		{
			var serviceWrapper = CreateServiceWrapper();

			//create VM
			_startupLicenseViewModel = new StartupLicenseViewModel(serviceWrapper);

			// Register module
			_navigationManager.RegisterModule(StartupLicenseViewModel.ApplikationModuleName, _startupLicenseViewModel);

			// The about dialog (ShowAboutLicenseCommand) opens the options on their information page,
			// which shows the about presenter.
			ServiceLocator.Current.GetInstance<IStateMachineClientApplication>().Subscribe<ModuleInDialogSelectedState>(OnAboutLicenseSelectedState,
				state => state.AppModule == ModuleNames.AboutLicense);
		}

		private void OnAboutLicenseSelectedState(ModuleInDialogSelectedState state)
		{
			// Only BackgroundAppModule and View are taken from the incoming state; the message
			// targets the "Options" module with the information header key, which is the same
			// string as Constants.OptionsHeaders.Informations. The state machine is resolved again
			// from the locator on every call.
			ServiceLocator.Current.GetInstance<IStateMachineClientApplication>().Process(new DialogModuleSelectedTechMessage(this, "Options",
				state.BackgroundAppModule, state.View, null, "Settings.Headers.Informations"));
		}

		#endregion
	}
}
