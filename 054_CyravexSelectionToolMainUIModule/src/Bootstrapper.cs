/*
 * Starts the desktop application on Prism with a Unity container. The constructor only parses the
 * command line into fields, and Prism's Run then calls the overrides below, which read those
 * fields. ConfigureModuleCatalog lists the application modules, ConfigureContainer registers the
 * logger and the services, each as a container-wide singleton, and ConfigureServiceLocator
 * connects the Cyravex locator to the Prism one. CreateShell applies settings, runs the update and
 * license steps and shows the main window, and InitializeModules loads the modules and reports the
 * loaded states. The parsed arguments decide how the commercial service, the app component and the
 * industry-configuration component are constructed, and handlers for the two events must attach
 * before Run to hear them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Base.Prism.SelectionTool.Filters.ConfigurationWizardAssistant;
using Cyravex.Base.Prism.SelectionTool.Printing;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Settings;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.SelectionTool.EventTracking;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Text;
using Cyravex.Base.VersionCompare;
using Cyravex.Base.Web;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.Business.Services;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.IO;
using Cyravex.IO.Excel;
using Cyravex.IO.Zip;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Product.ConfigurationWizard;
using Cyravex.Product.ConfigurationWizardAssistent;
using Cyravex.Reflection;
using Cyravex.Rule;
using Cyravex.Runtime.Serialization;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Filters.ArticleImage;
using Cyravex.SelectionTool.MainUIModule.Properties;
using Cyravex.SelectionTool.MainUIModule.ViewModel;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.AutomationMl;
using Cyravex.SelectionTool.Platform.CloudNotification;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.File;
using Cyravex.SelectionTool.Platform.HwConfig.Export;
using Cyravex.SelectionTool.Platform.HwConfig.Import;
using Cyravex.SelectionTool.Platform.Os;
using Cyravex.SelectionTool.Platform.Persistent;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration;
using Cyravex.SelectionTool.Platform.Siemens.Mall;
using Cyravex.SelectionTool.Platform.Siemens.ServerProjects;
using Cyravex.SelectionTool.Platform.Siemens.Statistics;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.Product.Modules.ArticleSelector;
using Cyravex.SelectionTool.Product.Modules.IpcConfigurator;
using Cyravex.SelectionTool.Program.App;
using Cyravex.SelectionTool.Program.Cache;
using Cyravex.SelectionTool.Program.Modules.AboutLicense;
using Cyravex.SelectionTool.Program.Modules.AboutLicense.Views;
using Cyravex.SelectionTool.Program.Modules.ContainerModule;
using Cyravex.SelectionTool.Program.Modules.DefaultModule;
using Cyravex.SelectionTool.Program.Modules.DeviceImport;
using Cyravex.SelectionTool.Program.Modules.Editions;
using Cyravex.SelectionTool.Program.Modules.ExistingDeviceSelector;
using Cyravex.SelectionTool.Program.Modules.Feedback;
using Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport;
using Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct;
using Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem;
using Cyravex.SelectionTool.Program.Modules.MlfbConverter;
using Cyravex.SelectionTool.Program.Modules.Options;
using Cyravex.SelectionTool.Program.Modules.PortalStart;
using Cyravex.SelectionTool.Program.Modules.PrintDialog;
using Cyravex.SelectionTool.Program.Modules.ProjectRestorer;
using Cyravex.SelectionTool.Program.Modules.ProjectRestorer.ViewModels;
using Cyravex.SelectionTool.Program.Modules.ProjectRestorer.Views;
using Cyravex.SelectionTool.Program.Modules.Projects;
using Cyravex.SelectionTool.Program.Modules.SendMailViewer;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave;
using Cyravex.SelectionTool.Program.Navigation;
using Cyravex.SelectionTool.Program.Solution;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.SelectionTool.Product.Assistent;
using Cyravex.SelectionTool.Product.DirectDeviceSelector;
using Cyravex.SelectionTool.Product.Limits;
using Cyravex.SelectionTool.Product.MigrationWizard;
using Cyravex.SelectionTool.Product.Modules.DeviceOverview;
using Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies;
using Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant;
using Cyravex.SelectionTool.Product.NetworkConfigurator;
using Cyravex.SelectionTool.Product.OrderList;
using Cyravex.SelectionTool.Product.PlantConfigurator;
using Cyravex.SelectionTool.Product.PotentialDistribution;
using Cyravex.SelectionTool.Product.ProductSearch;
using Cyravex.SelectionTool.Product.SoftwareConnections;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory;
using Cyravex.Talnedor.Product.IWlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Factory;
using Cyravex.Talnedor.Product.MallProductsConfigurator;
using Cyravex.Talnedor.Product.MigrateMlfbsWizard;
using Cyravex.Talnedor.Product.NewDevice;
using Cyravex.Talnedor.Product.OtherDeviceConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.Factory;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator;
using Cyravex.Talnedor.Product.RuntimeOptions;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator;
using Cyravex.Talnedor.Product.SiriusConfigurator;
using Cyravex.Talnedor.Product.SiriusConfigurator.Factory;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator;
using Cyravex.Talnedor.Product.SitopConfigurator;
using Cyravex.Talnedor.Product.NetworkConfigurator2;
using Cyravex.Talnedor.Product.SizerConfigurator;
using Cyravex.Talnedor.Product.TelecontrolConfigurator;
using Cyravex.Talnedor.Program.TiaPortalOpenness;
using Cyravex.Windows;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Extensions.ComponentOne.Excel;
using Cyravex.Windows.Extensions.ComponentOne.Zip;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Services;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Cyravex.SelectionTool.MainUIModule
{
	/// <summary>
	/// Class to Init the Prism Shell and all Modules
	/// </summary>
	/// <date>06.07.2011</date>
	public class Bootstrapper : UnityBootstrapper
	{
		/// <summary>
		/// Edition name taken from a "-Edition:" argument by RemoveEditionParameter. It stays null
		/// when no such argument is given, and CreateShell then leaves the configured edition
		/// unchanged.
		/// </summary>
		private string _editionName;

		/// <summary>
		/// Arguments handed to the industry-configuration component. ProcessStartupEventArgs sets
		/// this to an empty array first, so it is never null, and fills it only when the
		/// industry-configuration parameter is the first argument.
		/// </summary>
		private string[] _startArguments;

		/// <summary>
		/// Command line without the edition argument, copied before any default parameter is
		/// inserted. It is null when the application starts with no arguments, so the
		/// start-argument log line is skipped in that case.
		/// </summary>
		private string[] _startupArgs;

		/// <summary>
		/// Path of the first argument that ends in the project-file extension checked in
		/// ProcessStartupEventArgs; it has meaning only when _hasStartProject is true.
		/// </summary>
		private string _tiaFilePath;

		/// <summary>
		/// True when a project file was passed on the command line. It switches both app component
		/// registrations to the constructor that takes the file path.
		/// </summary>
		private bool _hasStartProject;

		/// <summary>
		/// Default first parameter. ProcessStartupEventArgs inserts it at the front when neither
		/// this nor the industry-configuration parameter appears anywhere in the arguments.
		/// </summary>
		public const string OnlineParameter = @"-online";

		/// <summary>
		/// When this is the first argument, every argument after it goes to _startArguments, and no
		/// session id, URL, language, region or catalog mode is read.
		/// </summary>
		public const string SiemensindustryconfigurationParameter = @"-siemensindustryconfiguration";

		public const string ConfigDirectory = @"cfg";

		/// <summary>
		/// Language code passed to the commercial service. It stays empty unless the third value
		/// after the online parameter is exactly two characters, which is then stored lowercased.
		/// </summary>
		private string _language = string.Empty;

		/// <summary>
		/// Catalog mode. It is "CA01" when that exact argument appears anywhere, otherwise the
		/// fifth value after the online parameter, otherwise empty. Whenever it equals "CA01", by
		/// either route, ConfigureContainer builds the commercial service from the raw startup
		/// arguments instead of the five separate values.
		/// </summary>
		private string _mallCatalogMode = string.Empty;

		/// <summary>
		/// Service URL for the commercial service; the second value after the online parameter, or
		/// empty.
		/// </summary>
		private string _mallServiceUrl = string.Empty;

		/// <summary>
		/// Session id for the commercial service; the first value after the online parameter, or
		/// empty.
		/// </summary>
		private string _mallSessionId = string.Empty;

		/// <summary>
		/// Region code; set only when the fourth value after the online parameter has exactly two
		/// characters, and then stored lowercased.
		/// </summary>
		private string _region = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="Bootstrapper" /> class.
		/// </summary>
		/// <param name="e">
		/// The start event args - contains information about the ApplicationStart and
		/// the commandline.
		/// </param>
		public Bootstrapper(StartupEventArgs e)
		{
			// Only parses the arguments into fields. No container exists yet, so everything that
			// needs services waits for the overrides that Prism's Run calls.
			ProcessStartupEventArgs(e);
		}

		/// <summary>
		/// Adds the specified <see cref="Type"/> to the <see cref="UnityBootstrapper.ModuleCatalog"/>
		/// </summary>
		/// <param name="type">The <see cref="Type"/> of the module to add.</param>
		private void AddAppModule(Type type)
		{
			// A null type is ignored rather than reported.
			if (null == type)
			{
				return;
			}

			// The module is named by its simple type name and loaded by its assembly-qualified
			// name. WhenAvailable lets Prism initialize it during module initialization without an
			// explicit load request. Two modules with the same simple name would clash, because
			// Prism rejects duplicate module names when it validates the catalog.
			ModuleInfo moduleInfo = new ModuleInfo
			{
				ModuleName = type.Name,
				ModuleType = type.AssemblyQualifiedName,
				InitializationMode = InitializationMode.WhenAvailable
			};

			ModuleCatalog.AddModule(moduleInfo);
		}

		/// <summary>
		/// Application shut-down method
		/// </summary>
		public void ApplicationShutDown()
		{
			Application.Current.Shutdown();
		}

		private void CheckAutoSaveFile()
		{
			// The auto-save service has just been started by InitializeModules before this check
			// runs.
			IAutoSaveService autoSaveService = Container.Resolve<IAutoSaveService>();

			// When there are no auto-saved documents, no dialog is shown.
			if(!autoSaveService.GetAutoSaveDocuments().Any())
			{
				return;
			}

			IDialogService dialogService = Container.Resolve<IDialogService>();

			// The view model is created directly rather than through the container. The dialog is
			// modal, and the null first argument gives it no owner window.
			ProjectRestorerDialogViewModel dialogViewModel = new ProjectRestorerDialogViewModel();

			dialogService.ShowModalDialog<ProjectRestorerDialogView>(null, dialogViewModel);
		}

		/// <summary>
		/// Static, so it cannot reach the Container property. It uses Prism's global ServiceLocator
		/// instead, which works only after ConfigureServiceLocator has run; Run calls CreateShell,
		/// the only caller, after that point.
		/// </summary>
		private static void CheckCommercialServiceConnection(ICommercialService commercialService)
		{
			// Only a broken connection produces the warning; in every other case the method
			// returns silently.
			if(!commercialService.IsConnectionBroken())
			{
				return;
			}

			IDialogService dialogService		= ServiceLocator.Current.GetInstance<IDialogService>();
			ITextAppComponent textAppComponent	= ServiceLocator.Current.GetInstance<ITextAppComponent>();

			// Both strings are looked up by text key, so the warning follows the current language.
			string messageText	= textAppComponent.GetText("AppComponent.CommercialServiceConnection.Text");
			string titleText	= textAppComponent.GetText("AppComponent.CommercialServiceConnection.Title");

			dialogService.ShowMessageBox(null, messageText, titleText, MessageBoxButton.OK, MessageBoxImage.Warning);
		}

		/// <summary>
		/// Configures the container and registers the application services.
		/// </summary>
		/// <date>28.09.2011</date>
		protected override void ConfigureContainer()
		{
			// The base call registers Prism's own services, such as the event aggregator resolved
			// on the next line, so it must come first.
			base.ConfigureContainer();

			IEventAggregator eventAggregator = Container.Resolve<IEventAggregator>();

			// Maps the Cyravex locator interface to a single ServiceLocatorService.
			// ConfigureServiceLocator later makes the static Cyravex locator return this
			// registration.
			Container.RegisterType<Cyravex.ServiceLocation.IServiceLocator, ServiceLocatorService>(new ContainerControlledLifetimeManager());

			#region Application start

			string LogPathAndFile;
			string DirectoryName;

			// Reading the configuration can throw when the config file is malformed. The failure
			// is rethrown with a message about the log configuration and the inner exception
			// attached, which ends the start.
			try
			{
				LogPathAndFile = ConfigurationManager.AppSettings[@"LogFilePath"];
				DirectoryName = Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location);
			}
			catch(Exception ge)
			{
				throw new Exception(@"Could not load the Log.config-File", ge);
			}

			// The directory and the setting are joined without a separator, so the setting must
			// begin with one. For example, "C:\App" and "\Logs\app.log" give
			// "C:\App\Logs\app.log". The logger is registered before the other services and
			// resolved at once so that the start arguments can be logged.
			Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(new object[] {DirectoryName + LogPathAndFile}));

			ILogger logger = Container.Resolve<ILogger>();

			if (null != logger && null != _startupArgs)
			{
				// Aggregate starts from a null seed and appends each argument plus a space. In C#,
				// null + string yields the string, so {"-online", "S1"} is logged as "-online S1 "
				// with a trailing space.
				string startArguments = _startupArgs.Aggregate<string, string>(null, (current, argument) => current + argument + @" ");
				logger.Info(string.Format(@"Exe-Start-Args: {0}", startArguments), this);
			}

			#endregion

			#region Service registration

			// Every registration in this region uses ContainerControlledLifetimeManager, so each
			// one resolves to a single instance kept for the container's lifetime. Registering
			// creates nothing; the first Resolve does.
			Container.RegisterType<IPrintingService, Cyravex.TstCloud.Base.Printing.PrintingService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IChangeTrackingService, ChangeTrackingService>(new ContainerControlledLifetimeManager());

			// There are two construction paths for the commercial service. With catalog mode
			// "CA01" it receives the whole startup argument array wrapped in Ca01StartupData. Any
			// other mode passes URL, session id, mode, language and region, any of which may be
			// empty. The constructor order here puts the URL before the session id, the reverse of
			// the order in which they are parsed.
			InjectionConstructor commercialServiceConstructorInjection = _mallCatalogMode == "CA01" ? new InjectionConstructor(new Ca01StartupData(_startupArgs)) : new InjectionConstructor(_mallServiceUrl, _mallSessionId, _mallCatalogMode, _language, _region);
			Container.RegisterType<ICommercialService, CommercialMallService>(new ContainerControlledLifetimeManager(), commercialServiceConstructorInjection);

			Container.RegisterType<IUpdateService, UpdateService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IInsertStrategy, SolutionGraphInsertStrategy>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IClipboard, ClipboardService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IStructuredContextService, AppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISubscriberSerializer<String, XElement>, AppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISubscribtionProvider<FileTechMessage>, FileOperationSubscriptionService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IArticleImageService, ArticleImageService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IGraphicPresenterService, GraphicPresenterService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IUndoRedoService, UndoRedoService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IUndoRedoTextAppComponent, UndoRedoTextAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IProductDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IGroupService, XmlGroupService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IXmlService, XmlService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceMigrationService, MigrationXmlService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IProductService, XmlProductService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IBaseProductService, XmlProductService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IProductApplicationService, ProductApplicationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IProductSpecificService, ProductSpecificService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<INonPersistentProductService, NonPersistentProductService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IRecommendationService, RecommendationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IRecommendationXmlService, RecommendationXmlService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IIpcService, IpcService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IMlfbSearchService, MlfbSearchService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IRulesPopupPresenter, RulesPopupViewModel>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IGraph, SolutionGraph>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISmartFilterService, SmartFilterService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IRulesEngine, RulesEngine>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IAppSettingsBase, AppSettings>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IAppSettingsExtension, AppSettings>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ITextAppComponent, TextAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ITextProvider<String>, TextAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ILocaleTextService, LocaleTextService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IViolationReceiver, RuleConstraintViolationAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IRuleViolationsInformationService, RuleViolationsInformationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ICsvService, CsvService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISolutionGraphAppComponent, SolutionGraphAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IBusinessCommandContext, SolutionGraphAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IIndustryConfigurationService, IndustryConfigurationService>(new ContainerControlledLifetimeManager());

			// The constructor receives _startArguments as a string array. It is empty unless the
			// industry-configuration parameter came first; that parameter followed by "a" and "b"
			// gives {"a", "b"}.
			Container.RegisterType<ISiemensIndustryConfigurationAppComponent, SiemensIndustryConfigurationAppComponent>(new ContainerControlledLifetimeManager(), new InjectionConstructor(new ResolvedArrayParameter<String>(_startArguments)));

			// Without a project file, both app component interfaces use the parameterless
			// constructor; with one, both use the constructor that takes the file path. The two
			// branches keep the pair in agreement.
			if(!_hasStartProject)
			{
				Container.RegisterType<IAppComponent, AppComponent>(new ContainerControlledLifetimeManager(), new InjectionConstructor());

				Container.RegisterType<ICommandContext, AppComponent>(new ContainerControlledLifetimeManager(), new InjectionConstructor());
			}
			else
			{
				Container.RegisterType<IAppComponent, AppComponent>(new ContainerControlledLifetimeManager(), new InjectionConstructor(_tiaFilePath));

				Container.RegisterType<ICommandContext, AppComponent>(new ContainerControlledLifetimeManager(), new InjectionConstructor(_tiaFilePath));
			}

			Container.RegisterType<IImportExportCommandContext, ImportExportAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IImportDevicesService, ImportDeviceService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IAccessoryTypeService, AccessoryTypeService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IApplicationTerminationService, ApplicationTerminationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ICacheAppComponent, CacheAppComponent>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ICalculationServiceLocator, CalculationServiceLocator>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IConfigurationWizardService, ConfigurationWizardService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IGraphPathValueConfigurationWizardService, ConfigurationWizardService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IDecisionGraphEvaluationService, DecisionGraphEvaluationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IDecisionGraphService, DecisionGraphService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IDialogService, DialogService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IGraphicService, GraphicService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IHwConfigExportService, HwConfigExportService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IHwConfigImportService, HwConfigImportService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IImageResourceService, ProductSystem.Img.ImageResourceService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IInfoWaitingPopUpService, InfoWaitingPopUpService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IOrderExportService, OrderExportService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IOrderItemsService, OrderItemsService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IXmlResourceService, ProductSystem.XML.XmlResourceService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ICsvResourceService, CsvResourceService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IConfigurationWizardAssistantFilter, ConfigurationWizardAssistantFilter>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IZipService, ZipService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ICommandService, CommandService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IExcelFile, ExcelFile>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IServerFileService, ServerTiaFileService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ICloudNotificationService, CloudNotificationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<INomalizedTextService, NomalizedTextService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<INetworkDevicePlacementService, NetworkDevicePlacementService>(new ContainerControlledLifetimeManager());

			// Resolved now, before AutoSaveService is registered, because its InjectionConstructor
			// takes concrete values: this violation receiver singleton and one
			// FilePersistenceProvider created here.
			IViolationReceiver violationReceiver = Container.Resolve<IViolationReceiver>();
			
			Container.RegisterType<IAutoSaveService, AutoSaveService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(violationReceiver, new FilePersistenceProvider()));

			Container.RegisterType<IStatisticsService, StatisticsService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IAppVersionCompareService, AppVersionCompareService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IUserSelectionService, UserSelectionService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IShortcutService, ShortcutService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IPopupService, PopupService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISoftwareForHardwareUpdater, SoftwareForHardwareUpdater>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceFactoryService, DeviceFactoryService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISolutionGraphRepairService, SolutionGraphRepairService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IProjectImportExportService, ProjectImportExportService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IConnectionService,ConnectionService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IBreakingNewsService, BreakingNewsService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IChangeSetGraph, ChangeSetGraph>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IChangeSetChangeTrackingService, ChangeSetChangeTrackingService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<IStatusService, StatusService>(new ContainerControlledLifetimeManager());


			#region DeviceFactoryPlugins

			// Each plugin is registered under its type name so that all of them can exist side by
			// side. A second unnamed registration of the same interface would replace the first,
			// and Unity's ResolveAll returns only named registrations.
			Container.RegisterType<IDeviceFactoryPlugin, RfidSystemsDeviceFactoryPlugin>(nameof(RfidSystemsDeviceFactoryPlugin),
				new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceFactoryPlugin, SiriusFactoryPlugin>(nameof(SiriusFactoryPlugin),
				new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceFactoryPlugin, WlanFactoryPlugin>(nameof(WlanFactoryPlugin),
				new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceFactoryPlugin, CodeReadingSystemsDeviceFactoryPlugin>(nameof(CodeReadingSystemsDeviceFactoryPlugin),
				new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceFactoryPlugin, IdentCommunicationDeviceFactoryPlugin>(nameof(IdentCommunicationDeviceFactoryPlugin),
				new ContainerControlledLifetimeManager());

			Container.RegisterType<IDeviceFactoryPlugin, SoftwareControllerDeviceFactoryPlugin>(nameof(SoftwareControllerDeviceFactoryPlugin),
				new ContainerControlledLifetimeManager());

			#endregion

			Container.RegisterType<IBaseUnitOptimizationService, BaseUnitOptimizationService>(new ContainerControlledLifetimeManager());

			Container.RegisterType<ISessionCacheAppComponent, SessionCacheAppComponent>(new ContainerControlledLifetimeManager());
		

			#endregion

			// The device event handler is registered last; ConfigureServiceLocator resolves it
			// eagerly.
			RegisterEventHandler();

			// Reports progress to CurrentStartStepChanged handlers. Prism's Run calls
			// ConfigureModuleCatalog before ConfigureContainer, so "Modules loaded..." is raised
			// before this text.
			RaiseCurrentStartStepChanged(@"Service loaded...");
		}

		private void RegisterEventHandler()
		{
			Container.RegisterType<IDeviceEventHandler, DeviceEventHandler>(new ContainerControlledLifetimeManager());
		}

		/// <summary>
		/// Configures the module catalog for the application.
		/// </summary>
		/// <date>28.09.2011</date>
		protected override void ConfigureModuleCatalog()
		{
			// This only adds catalog entries; the module types are instantiated when
			// InitializeModules runs.
			base.ConfigureModuleCatalog();
			AddAppModule(typeof(AppModuleStart));
			AddAppModule(typeof(ArticleSelectorModule));
			AddAppModule(typeof(ExistingDeviceSelectorModule));
			AddAppModule(typeof(AssistentModule));
			AddAppModule(typeof(ConfigurationWizardAssistentModule));
			AddAppModule(typeof(ConfigurationWizardModule));
			AddAppModule(typeof(ContainerModule));
			AddAppModule(typeof(DefaultModule));
			AddAppModule(typeof(DeviceImportModule));
			AddAppModule(typeof(DeviceOverviewModule));
			AddAppModule(typeof(DirectDeviceSelectorModule));
			AddAppModule(typeof(SitopConfiguratorModule));
			AddAppModule(typeof(SimaticNetSoftwareConfiguratorModule));
			AddAppModule(typeof(EditionsModule));
			AddAppModule(typeof(FeedbackModule));
			AddAppModule(typeof(HwConfigAccessoryImportModule));
			AddAppModule(typeof(HwConfigExportForeignProductModule));
			AddAppModule(typeof(HwConfigIntegrationEngineeringSystemModule));
			AddAppModule(typeof(IdentConfiguratorModule));
			AddAppModule(typeof(IwlanConfiguratorModule));
			AddAppModule(typeof(LimitsModule));
			AddAppModule(typeof(MigrationWizardModule));
			AddAppModule(typeof(MlfbConverterModule));
			AddAppModule(typeof(Product.ModularDeviceConfigurator2.ModularDeviceConfiguratorModule2));
			AddAppModule(typeof(Product.ModularDeviceConfigurator2.PanelControlConfiguratorModule));
			AddAppModule(typeof(NetworkConfiguratorModule));
			AddAppModule(typeof(OrderListModule));
			AddAppModule(typeof(OtherDeviceConfiguratorModule));
			AddAppModule(typeof(PlantConfiguratorModule));
			AddAppModule(typeof(PortalStartModule));
			AddAppModule(typeof(PotentialDistributionModule));
			AddAppModule(typeof(PrintDialogModule));
			AddAppModule(typeof(ProductSearchModule));
			AddAppModule(typeof(ProjectDevicePropertiesModule));
			AddAppModule(typeof(ProjectRestorerModule));
			AddAppModule(typeof(SendMailViewerModule));
			AddAppModule(typeof(SizerConfiguratorModule));
			AddAppModule(typeof(SolutionLoadSave));
			AddAppModule(typeof(WlanDistanceConfiguratorModule));
			AddAppModule(typeof(MigrateMlfbsWizardModule));
			AddAppModule(typeof(MallProductsConfiguratorModule));
			AddAppModule(typeof(UserSelectionAssistantModule));
			AddAppModule(typeof(ProductsConfiguratorModule));
			AddAppModule(typeof(TelecontrolConfiguratorModule));
			AddAppModule(typeof(NewDeviceModule));
			AddAppModule(typeof(SiriusConfiguratorModule));
			AddAppModule(typeof(SoftwareConnectionsModule));
			AddAppModule(typeof(SiriusOverviewModule));
			AddAppModule(typeof(OptionsModule));
			AddAppModule(typeof(ProjectsModule));
			AddAppModule(typeof(RuntimeOptionsModule));
			AddAppModule(typeof(RemoteNetworksConfiguratorModule));
			AddAppModule(typeof(TiaPortalOpennessModule));
			AddAppModule(typeof(SiriusPlantConfiguratorModule));
			AddAppModule(typeof(SitopAccessoryConfiguratorModule));
			// StartupLicenseModule is in the catalog, and LicenseConsidered also creates its own
			// instance for the first-start license popup.
			AddAppModule(typeof(StartupLicenseModule));
			AddAppModule(typeof(NetworkConfigurator2Module));

			// Progress text, raised before the container is configured.
			RaiseCurrentStartStepChanged(@"Modules loaded...");
		}

		/// <summary>
		/// Configures the service locator for the application.
		/// </summary>
		/// <date>28.09.2011</date>
		protected override void ConfigureServiceLocator()
		{
			// The Cyravex service locator is wired to the Prism locator here. Code that uses the
			// Cyravex locator must therefore not run before this point.
			base.ConfigureServiceLocator();

			// The lambda runs on every lookup through the static Cyravex locator and fetches the
			// ServiceLocatorService singleton through Prism's locator. It is set after the base
			// call because ServiceLocator.Current is assigned there.
			Cyravex.ServiceLocation.ServiceLocator.SetAction(() => ServiceLocator.Current.GetInstance<Cyravex.ServiceLocation.IServiceLocator>());

			RegistLoggerEvents();
			// Creates the device event handler singleton now rather than on first use.
			ResolveServices();
		}

		/// <summary>
		/// Creates the shell or main window of the application.
		/// </summary>
		/// <returns>The shell of the application.</returns>
		/// <date>28.09.2011</date>
		protected override DependencyObject CreateShell()
		{
			// An edition given on the command line overrides the stored setting; without one, the
			// setting is left as it is.
			IAppSettings settings = Container.Resolve<IAppSettings>();
			if(null != _editionName) settings.ActualEdition = _editionName;

			// Set before StartUpdate because the updater receives appSettings.StartParameter. The
			// value is null when there were no arguments.
			settings.StartParameter = _startupArgs;
			// With auto update on, this can request shutdown when the updater reports a successful
			// exit.
			StartUpdate(settings);

			Shell mainWindow = new Shell();
			// Created before the modules load: it hears the navigation manager announce the portal and
			// the navigators, and the application-loaded state that picks the first view.
			mainWindow.DataContext = new ShellViewModel();
			Application.Current.MainWindow = mainWindow;

			// The shortcut check receives the title of the entry assembly.
			ServiceLocator.Current.GetInstance<IShortcutService>().CheckShortcut(AssemblyHelper.GetEntryAssembly().GetAssemblyTitle());

			Container.Resolve<IAppComponent>(); // initialize app-component

			// The window is visible before the license popup and the connection warning below can
			// appear.
			mainWindow.Show();

			// Resolved here, but the connection check waits until after the license step.
			ICommercialService commercialService = Container.Resolve<ICommercialService>();

			// Both registry helpers run on every start.
			RegistryHelper.InsertRegistryPath();
			RegistryHelper.RegisterTiaFileExtension();

			// initialize solution app-component
			Container.Resolve<ISolutionGraphAppComponent>();

			// initialize locale app-component
			Container.Resolve<ILocaleAppComponent>();

			// initialize Insert-Strategy
			Container.Resolve<IInsertStrategy>();

			// initialize Clipboard
			Container.Resolve<IClipboard>();

			// initialize UndoRedoTextAppComponent for Text Provider
			Container.Resolve<IUndoRedoTextAppComponent>();

			// initialize IndustryConfigurationAppComponent
			Container.Resolve<ISiemensIndustryConfigurationAppComponent>();

			// initialize AppVersionCompareService
			Container.Resolve<IAppVersionCompareService>();

			// initialize StatisticsService
			Container.Resolve<IStatisticsService>();

			// Raised once, after the eager component resolution and before the editions startup
			// and license check. The null-conditional call skips it when no handler is attached.
			CreateShellFinshed?.Invoke();

			// Uses Prism's locator, which is valid because ConfigureServiceLocator has already
			// run.
			ServiceLocator.Current.GetInstance<IEditionsService>().StartUp();

			// LicenseConsidered returns normally even when it calls ApplicationShutDown, so the
			// connection check on the next line still executes.
			LicenseConsidered(settings);
			CheckCommercialServiceConnection(commercialService);

			// Prism keeps the returned shell; the window is already the application's MainWindow
			// and is already shown.
			return mainWindow;
		}

		private void StartUpdate(IAppSettings appSettings)
		{
			// A null settings object is rejected before any update work begins.
			if(null == appSettings)
			{
				throw new ArgumentNullException(nameof(appSettings));
			}
			IUpdateService updateService = Container.Resolve<IUpdateService>();
			// With auto update off, any downloaded update files are deleted and no update check
			// runs.
			if(false == appSettings.AutoUpdate)
			{
				// remove unzipped update-files
				updateService.DeleteDownloadedFiles();
				return;
			}

			// The handler reacts only to the UpdaterExitSucces step and ignores every other step.
			UpdateProgressEventHandler handler = args =>
			{
				if(UpdateSteps.UpdaterExitSucces == args.CurrentUpdateStep)
				{
					ApplicationShutDown();
				}
			};

			// The handler is attached only for the duration of TryStartUpdaterAndExit. Progress
			// raised during that call can shut the application down, but later progress, such as
			// from the download below, no longer reaches this handler.
			updateService.UpdateProgress += handler;
			updateService.TryStartUpdaterAndExit(appSettings.StartParameter);

			updateService.UpdateProgress -= handler;

			// run update check and download new update, if exists new update
			updateService.CheckUpdateAsync().ContinueWith(updateInfos =>
			{
				// if result is null -> no update
				if(updateInfos.IsFaulted || updateInfos.IsCanceled || null == updateInfos.Result)
				{
					// Faulted and canceled tasks are tested before Result is read, because reading
					// Result on such a task throws. A null result means there is no update.
					return;
				}
				// The download is started and not awaited; the continuation ends as soon as it is
				// started.
				updateService.DownloadUpdateAsync();
			});
		}

		/// <summary>
		/// The modules are initialized only after the ModuleManager is instantiated and
		/// after the shell has been initialized. This occurs in the Run() procedure of the base class.
		/// </summary>
		/// <date>May 2012</date>
		protected override void InitializeModules()
		{
			// The base call loads and initializes the catalog modules. The two messages are sent
			// afterward, in this order: first modules loaded, then application loaded.
			base.InitializeModules();
			IStateMachineClientApplication stateMachineClient = Container.Resolve<IStateMachineClientApplication>();
			stateMachineClient.Process(new ApplicationModulesLoadedTechMessage(this));
			stateMachineClient.Process(new ApplicationLoadedTechMessage(this));

			// Auto-save is started before CheckAutoSaveFile looks for existing auto-save
			// documents.
			ServiceLocator.Current.GetInstance<IAutoSaveService>().Start();

			CheckAutoSaveFile();
		}

		private void LicenseConsidered(IAppSettings appSettings)
		{
			// The popup is shown only while the license has not yet been considered.
			if(!appSettings.LicenseConsidered)
			{
				StartupLicenseModule launchLicenseModule = new StartupLicenseModule();
				IPopupService popupService = Container.Resolve<IPopupService>();
				// The view model is refreshed before the popup opens and reset after it closes,
				// whatever the result.
				launchLicenseModule.StartupLicenseViewModel.Refresh();
				PopupResult popupResult = popupService.ShowModal<StartupLicensePopup>(launchLicenseModule.StartupLicenseViewModel);
				// Cancel, CloseWindow and Close all count as refusal and clear the flag. For any
				// other result this method leaves the setting as it is, and the second check below
				// decides.
				if(PopupCloseStates.Cancel == popupResult.ResultState ||
				   PopupCloseStates.CloseWindow == popupResult.ResultState ||
				   PopupCloseStates.Close == popupResult.ResultState)
				{
					appSettings.LicenseConsidered = false;
				}

				launchLicenseModule.StartupLicenseViewModel.Reset();
			}

			// Checked again after the popup. If the license is still not considered, the
			// application is asked to shut down.
			if(!appSettings.LicenseConsidered)
			{
				ApplicationShutDown();
			}
		}

		private void OnLoggerExceptionFire(Exception exception)
		{
			Trace.Assert(true, exception.ToString());
		}

		private void ProcessStartupEventArgs(StartupEventArgs e)
		{
			// Set first so that _startArguments is never null, even on the early returns below.
			_startArguments = new string[0];

			// With no arguments the method returns here. _startupArgs stays null, and the catalog
			// mode and commercial service values stay empty.
			if(e == null || !e.Args.Any())
			{
				return;
			}

			List<string> arguments = e.Args.ToList();

			// The edition argument is removed first, so it never counts as the first parameter or
			// as a positional value.
			RemoveEditionParameter(arguments);

			// The copy is taken here, before a default parameter is inserted or the first element
			// removed, so the settings and the log receive the arguments as given apart from the
			// edition.
			_startupArgs = arguments.ToArray();
			// Exact match, anywhere in the list. It is checked before the project file, so
			// {"x.tia", "-CatalogMode:CA01"} selects catalog mode and no start project.
			if(arguments.Contains(@"-CatalogMode:CA01"))
			{
				_mallCatalogMode = "CA01";
				return;
			}

			// EndsWith compares case-sensitively, so an argument ending in upper case is not taken
			// as a project file. The first match is used, and the remaining arguments are ignored.
			if(arguments.Any(p => p.EndsWith(@".tia")))
			{
				_hasStartProject = true;
				_tiaFilePath = arguments.First(p => p.EndsWith(@".tia"));
				return;
			}

			// For example, {"S1", "URL"} becomes {"-online", "S1", "URL"}. However, {"abc",
			// "-online"} is left unchanged, and its first value "abc" fails the check below.
			if(!arguments.Contains(OnlineParameter) && !arguments.Contains(SiemensindustryconfigurationParameter))
			{
				arguments.Insert(0, OnlineParameter);
			}

			string startParameter = arguments.FirstOrDefault();

			if(string.IsNullOrEmpty(startParameter) || !startParameter.StartsWith(@"-"))
			{
				throw new Exception(@"First start parameter is empty. Allowed are '-online' or '-siemensindustryconfiguration'.");
			}

			// The first parameter is removed so that the values after it start at index 0.
			arguments.RemoveAt(0);

			switch(startParameter)
			{
				case SiemensindustryconfigurationParameter:
					// Every value after the industry-configuration parameter becomes a start
					// argument, and parsing ends.
					_startArguments = arguments.ToArray();
					return;
				case OnlineParameter:
					break;
				default:
					// Reached by a dash value that is neither known parameter, for example
					// {"-foo", "-online"}: the known parameter appears later, so nothing is
					// inserted and "-foo" stays first.
					throw new Exception(@"First start parameter is unknown. Allowed are '-mall' or '-siemensindustryconfiguration'.");
			}

			// Is Mall Session ID present?
			if(arguments.Count > 0)
			{
				// Positional trace: {"-online", "S1", "URL", "DE", "AT", "M1"} gives session "S1",
				// URL "URL", language "de", region "at" and catalog mode "M1". Missing trailing
				// values leave their fields empty.
				_mallSessionId = arguments[0/*Index*/];
			}

			// Is Mall Service URL present?
			if(arguments.Count > 1)
			{
				_mallServiceUrl = arguments[1/*Index*/];
			}

			// Is Language present?
			if(arguments.Count > 2)
			{
				// Only two-character codes are accepted; "deu" is ignored and leaves the language
				// empty. An accepted code is also saved to Settings.Default.Language.
				if(arguments[2/*Index*/].Length == 2)
				{
					Settings.Default.Language = arguments[2/*Index*/].ToLower();
					_language = arguments[2/*Index*/].ToLower();
				}
			}

			// Is Region present?
			if(arguments.Count > 3)
			{
				// A region that is not two characters long is ignored.
				if(arguments[3/*Index*/].Length == 2)
				{
					_region = arguments[3/*Index*/].ToLower();
				}
			}

			// Is Catalog Mode present?
			if(arguments.Count > 4)
			{
				// If this value is "CA01", ConfigureContainer takes the CA01 construction path for
				// the commercial service as well.
				_mallCatalogMode = arguments[4/*Index*/];
			}
		}

		private void RaiseCurrentStartStepChanged(string step)
		{
			// Nothing happens when no handler is attached.
			CurrentStartStepChanged?.Invoke(step);
		}

		private void RegistLoggerEvents()
		{
		}

		private void RemoveEditionParameter(List<string> parameters)
		{
			// Only the first argument starting with "-Edition:" is taken, and the match is
			// case-sensitive; any later edition arguments stay in the list.
			string parameter = parameters.FirstOrDefault(param => param.StartsWith(@"-Edition:"));
			if(null == parameter) return;

			parameters.Remove(parameter);
			// Replace removes every occurrence of the prefix, so "-Edition:Pro" gives "Pro". A
			// bare "-Edition:" gives an empty name, which CreateShell still applies because it is
			// not null.
			_editionName = parameter.Replace(@"-Edition:", "");
		}

		private void ResolveServices()
		{
			// The returned instance is discarded; the container keeps the singleton.
			Container.Resolve(typeof(IDeviceEventHandler));
		}

		/// <summary>
		/// Raised once from CreateShell after the eager component resolution.
		/// </summary>
		public event Action CreateShellFinshed;

		/// <summary>
		/// Receives short progress texts raised during container and module catalog configuration.
		/// </summary>
		public event Action<string> CurrentStartStepChanged;
	}
}
