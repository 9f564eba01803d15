/*
 * Resolves its collaborating services from the global service locator at construction. Each
 * Refresh then builds a fresh article-selector presenter from a metadata bundle holding those
 * services, layout settings and a callback that loads the article structure for a device type.
 * IsAppModuleUndefine is true while that presenter is being rebuilt and false once it exists and
 * has refreshed, and bound views are notified of both changes. Reset and Dispose forward to the
 * current presenter. ArticleSelector stays null until the first Refresh.
 */
namespace Cyravex.SelectionTool.Product.Modules.ArticleSelector.ViewModels
{
    using System;
    using Cyravex.Base.Locale;
    using Cyravex.Base.Windows.Prism;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ValueObjects;
    using Cyravex.Base.Services;
    using Cyravex.Base.SelectionTool.Services;
    using Cyravex.Base.Text;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.ComponentModel;
    using Cyravex.Logging;
    using Cyravex.Messaging;
    using Cyravex.ServiceLocation;



    /// <summary>
    /// Hauptmodul der Artikelauswahl. 
    /// </summary>
    public class MasterViewModel : ModuleViewModelBase
    {
        #region Constants and Fields 

        /// <summary>
        /// Passed to the base constructor as this module's name.
        /// </summary>
        public const string ApplikationModuleName = "ArticleSelector";

        private IChangeTrackingService _changeTracking;

        private ICommercialService _commercialService;

        private IIpcService _ipcService;

        private ILocaleAppComponent _localAppComponent;

        private ILogger _logger;

        private IMessenger _messenger;

        private IProductService _productService;

        private ISolutionGraph _solutionGraph;

        private IStateMachineClientApplication _stateMachineApplication;

        private IStateMachineClientBusiness _stateMachineBusiness;

        private IStatisticsService _statisticsService;

        private ITextAppComponent _textAppComponent;

        /// <summary>
        /// Starts as true, so bound views treat the module as undefined until the first Refresh has
        /// finished.
        /// </summary>
        private bool _isAppModuleUndefine = true;


        #endregion

        #region Initialization 

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterViewModel"/> class.
        /// </summary>
        public MasterViewModel()
            : base(ApplikationModuleName)
        {
            // Services are resolved once per instance, here in the constructor, and are reused by
            // every later Refresh.
            DefineServices();
        }

        #endregion

        #region Properties 
        /// <summary>
        ///     Gets den <see cref="IArticleSelectorPresenter"/> dieses Moduls 
        /// </summary>
        public IArticleSelectorPresenter ArticleSelector
        {
            get;
            private set;

        }

        public bool IsAppModuleUndefine
        {
            get => _isAppModuleUndefine;

            set
            {
                _isAppModuleUndefine = value;
                // The notification is raised on every set, even when the value does not change.
                RaisePropertyChanged(() => IsAppModuleUndefine);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Verbindet diese View mit den für sie relevanten Services
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;

            // Without a locator, every service field keeps its default of null.
            if (serviceLocator == null)
            {
                return;
            }

            _stateMachineBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _stateMachineApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
            _logger = serviceLocator.GetInstance<ILogger>();
            _ipcService = serviceLocator.GetInstance<IIpcService>();
            _changeTracking = serviceLocator.GetInstance<IChangeTrackingService>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _localAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _messenger = serviceLocator.GetInstance<IMessenger>();
            _productService = serviceLocator.GetInstance<IProductService>();
            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
            _statisticsService = serviceLocator.GetInstance<IStatisticsService>();
        }
        #endregion

        #region IDisposable 

        public override void Dispose()
        {
            base.Dispose();
            // The base class is disposed first. The presenter is then disposed and dropped, so a
            // later Reset skips it through the null-conditional call.
            _stateMachineBusiness = null;

            ArticleSelector?.Dispose();
            ArticleSelector = null;
        }


        #endregion

        #region Functions 

        /// <summary>
        /// Methode, welche die Artikelstruktur zum Gerätetyp holt.
        /// </summary>
        /// <param name="deviceTypeId">The device type id.</param>
        /// <returns>Artikelstruktur, welche angezeigt wird.</returns>
        private object GetIpcTypeContext(string deviceTypeId)
        {
            // A null or empty id returns null without calling the IPC service.
            if (string.IsNullOrEmpty(deviceTypeId))
            {
                return null;
            }

            // The structure is fetched anew on each call, and nothing is cached in this class.
            return _ipcService.GetIpcTypeStructure(deviceTypeId, null, true);
        }
        #endregion

        #region Public Methods 

        public override void Refresh()
        {
            base.Refresh();

            IsAppModuleUndefine = true;

            // A new metadata bundle is built on every Refresh. The GetArticleText lambda turns the
            // device argument into its DeviceTypeId for the product service. The height strings
            // use WPF grid-length syntax, for example "3*" for a proportional share and "Auto" to
            // fit the content. GetArticleSelectorContext hands GetIpcTypeContext to the presenter
            // as its callback.
            var artikelAuswahlMetaInfos = new ArticleSelectorMetaInfos(_logger)
            {
                ChangeTracking = _changeTracking,
                CommercialService = _commercialService,
                GetArticleText = (mlfb, cultureInfo, device) => _productService.GetArticleText(mlfb, cultureInfo, device.DeviceTypeId),
                LocalAppComponent = _localAppComponent,
                Messenger = _messenger,
                ReadProperties = true,
                IsPriceReadOnly = true,
                ProductService = _productService,
                SolutionGraph = _solutionGraph,
                StateMachineClientApplication = _stateMachineApplication,
                StateMachineClientBusiness = _stateMachineBusiness,
                TextAppComponent = _textAppComponent,
                SummaryHeight = "3*",
                SummaryMinHeight = "30",
                NavigationHeight = "Auto",
                GetArticleSelectorContext = GetIpcTypeContext,
                ShowOrderListButton = true,
            };

            // The factory returns a new presenter, which replaces whatever ArticleSelector held
            // before.
            ArticleSelector = ArticleSelectorPresenterFactory.GetArticleSelectorPresenter(artikelAuswahlMetaInfos);
            ArticleSelector.Refresh();
            // Views are notified only after the new presenter has refreshed, so they bind to a
            // populated instance.
            RaisePropertyChanged(() => ArticleSelector);

            IsAppModuleUndefine = false;

            // The statistics event is recorded on every Refresh, after the module has been marked
            // as defined.
            _statisticsService.RecordAsync(Cyravex.Business.GlobalConstants.StatisticsEventIds.ArticleSelectorApp);
        }


        public override void Reset()
        {
            base.Reset();

            // The null-conditional call means a Reset before the first Refresh, or after Dispose,
            // resets only the base class.
            ArticleSelector?.Reset();
        }
        #endregion
    }
}
