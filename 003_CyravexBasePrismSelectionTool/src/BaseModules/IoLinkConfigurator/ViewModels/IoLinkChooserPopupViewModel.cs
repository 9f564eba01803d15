/*
 * Hosts an article chooser inside a popup, limited to IoLink devices by the injected catalog
 * filter. The constructor passes the injected services, the device type id and the filter's
 * predicate to ArticleChooserPresenterFactory, exposes the returned presenter as Content, and
 * subscribes to its Finished and Aborted events. Either event sets PopupCloseState and closes the
 * popup. Only Finished also stores the chooser's outcome in Result, so Result stays null after an
 * abort raised by the presenter.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Logging;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels
{
    public class IoLinkChooserPopupViewModel : BasePopupViewModel
    {
        #region Fields

        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IMlfbSearchService _mlfbSearchService;
        private readonly IProductService _productService;
        private readonly IoLinkDeviceCatalogFilter _filter;

        private IArticlesChooserPresenter _content;

        #endregion

        #region Properties

        public IArticlesChooserPresenter Content
        {
            get { return _content; }
            private set
            {
                // Skips the reassignment and the change notification when the same presenter is
                // set again.
                if (Equals(value, _content))
                {
                    return;
                }

                _content = value;
                RaisePropertyChanged(() => Content);
            }
        }

        public ArticleChooserResult Result { get; private set; }

        #endregion

        #region Constructors

        public IoLinkChooserPopupViewModel(IProductService productService, ILocaleAppComponent localeAppComponent,
            IAccessoryTypeService accessoryTypeService, IConfigurationWizardService configurationWizardService,
            ILogger logger, IMlfbSearchService mlfbSearchService, IoLinkDeviceCatalogFilter filter)
            : base("MDC.IoLinkChooserPopup.Name")
        {
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _accessoryTypeService = accessoryTypeService;
            _configurationWizardService = configurationWizardService;
            _logger = logger;
            _mlfbSearchService = mlfbSearchService;
            _filter = filter;

            // Builds the presenter during construction, so Content is non-null as soon as the view
            // model exists.
            RefreshInternal();
        }

        #endregion

        #region Event Handlers

        private void OnAborted()
        {
            PopupCloseState = PopupCloseStates.Abort;

            // Blocks the calling thread on what the close command returns, so the popup is closed
            // before this handler returns.
            ClosePopupCommand.Execute(null).Wait();
        }

        private void OnFinished(ArticleChooserResult articleChooserResult)
        {
            var selectedMlfb = articleChooserResult.MainArticleMlfb;

            // A finished chooser whose main article MLFB is null or empty counts as an abort, yet
            // Result is still assigned below. For example, finishing without picking an article
            // gives Abort together with a non-null Result.
            PopupCloseState = string.IsNullOrEmpty(selectedMlfb) ? PopupCloseStates.Abort : PopupCloseStates.Ok;

            Result = articleChooserResult;

            ClosePopupCommand.Execute(null).Wait();
        }

        #endregion

        #region Private methods

        private void RefreshInternal()
        {
            // Detaches from the previous presenter so it can no longer close this popup. On the
            // constructor's call Content is still null, so this step is skipped.
            if (Content != null)
            {
                Content.Finished -= OnFinished;
                Content.Aborted -= OnAborted;
            }

            var metaInfos = new ArticleChooserMetaInfos
            {
                LocaleAppComponent = _localeAppComponent,
                ProductService = _productService,
                AccessoryTypeService = _accessoryTypeService,
                ConfigurationWizardService = _configurationWizardService,
                Logger = _logger,
                MlfbSearchService = _mlfbSearchService,
                DeviceTypeId = "IoLink",
                Filter = _filter.FilterPredicate
            };

            var selectorPresenter = ArticleChooserPresenterFactory.GetSelectorPresenter(metaInfos);

            Content = selectorPresenter;
            // Subscribes after Content is assigned, so the handlers attach to the new presenter
            // and not to the one detached above.
            Content.Finished += OnFinished;
            Content.Aborted += OnAborted;
        }

        #endregion

        #region Methods

        public override void RegistEvents()
        {
        }

        public override void UnregistEvents()
        {
            // Detaches the handlers attached in RefreshInternal. Content is non-null here because
            // the constructor always assigns it.
            Content.Finished -= OnFinished;
            Content.Aborted -= OnAborted;
        }

        #endregion
    }
}
