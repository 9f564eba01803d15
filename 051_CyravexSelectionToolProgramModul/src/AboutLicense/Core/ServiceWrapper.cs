/*
 * Bundles the nine services the startup licence popup needs into one object, so
 * StartupLicenseModule can hand them to StartupLicenseViewModel in a single argument. The
 * constructor stores each argument unchanged, with no null checks. Every property is read-only
 * after construction except Logger. StartupLicenseModule builds a new wrapper on each
 * CreateServiceWrapper call, but every wrapper holds the same service references as the module.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;

namespace Cyravex.SelectionTool.Program.Modules.AboutLicense.Core
{
	public class ServiceWrapper
	{
		#region constructor

		public ServiceWrapper(
			IAppSettings appSettings,
			ICommercialService commercialService,
			IEditionsService editionsService,
			ILocaleAppComponent localeAppComponent,
			IProductService productService,
			IShortcutService shortcutService,
			IStatisticsService statisticsService,
			ITextAppComponent textAppComponent,
			ILogger logger
			)
		{
			AppSettings = appSettings;
			CommercialService = commercialService;
			EditionsService = editionsService;
			LocaleAppComponent = localeAppComponent;
			ProductService = productService;
			ShortcutService = shortcutService;
			StatisticsService = statisticsService;
			TextAppComponent = textAppComponent;
			Logger = logger;
		}

		#endregion

		#region properties

		public IAppSettings AppSettings { get; }

		public ICommercialService CommercialService { get; }

		public IEditionsService EditionsService { get; }

		public ILocaleAppComponent LocaleAppComponent { get;  }

		/// <summary>
		/// Logger is the only property with a public setter, so a holder of the wrapper can swap
		/// the logger that the view model uses for errors.
		/// </summary>
		public ILogger Logger { get; set; }

		public IProductService ProductService { get; }

		public IShortcutService ShortcutService { get;  }

		public IStatisticsService StatisticsService { get;  }

		public ITextAppComponent TextAppComponent { get; }

		#endregion
	}
}
