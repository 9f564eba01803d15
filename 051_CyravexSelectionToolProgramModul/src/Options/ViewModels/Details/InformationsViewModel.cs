/*
 * Hosts the about/license page of the options dialog. It builds an AboutLicenseMetaInfos from the
 * inherited services plus a product and a statistics service, and hands it to
 * AboutLicensePresenterFactory, whose presenter the view binds to. The services are resolved in
 * DefineServices, which the base constructor calls before this class's constructor body runs Init.
 * Reset releases the presenter and then lets the base unsubscribe from culture changes.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    #region Class

    internal class InformationsViewModel: OptionsTabItemViewModel
    {
        #region Fields

        /// <summary>
        /// ProductService
        /// </summary>
        private IProductService _productService;

        /// <summary>
        /// StatisticsService
        /// </summary>
        private IStatisticsService _statisticsService;

        #endregion

        #region Constructors

        public InformationsViewModel(string header) : base(header)
        {
            // Runs after DefineServices, so _productService and _statisticsService are already set
            // unless no service locator was available.
            Init();
        }

        #endregion

        //--------------------------------------------------------
        #region Properties

        /// <summary>
        /// ContentPresenter
        /// </summary>
        public IAboutLicensePresenter ContentPresenter { get; set; }

        #endregion

        //--------------------------------------------------------
        #region Methods

        protected override void DefineServices()
        {
            base.DefineServices();
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
                return;

            // Both stay null when ServiceLocator.Current is null, and Init then passes nulls for
            // them into the meta infos.
            _productService = serviceLocator.GetInstance<IProductService>();
            _statisticsService = serviceLocator.GetInstance<IStatisticsService>();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            // IsApplicationStartup is fixed to false here; every other entry comes from the base
            // class fields or the two services resolved above.
            var aboutLicenseMetaInfos = new AboutLicenseMetaInfos
            {
                AppSettings = AppSettings,
                CommercialService = CommercialService,
                IsApplicationStartup = false,
                EditionsService = EditionsService,
                LocaleAppComponent = LocaleAppComponent,
                ProductService = _productService,
                ShortcutService = ShortcutService,
                StatisticsService = _statisticsService,
                TextProvider = TextProvider,
                Logger = Logger
            };

            ContentPresenter = AboutLicensePresenterFactory.GetPresenter(aboutLicenseMetaInfos);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            // The presenter reference is cleared before base.Reset detaches the culture-change
            // handler.
            ContentPresenter = null;
            base.Reset();
        }

        #endregion
    }

    #endregion
}
