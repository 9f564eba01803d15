/*
 * Main configurator view model that builds a fresh SiriusModel and UserSelectionConfiguratorCore
 * for the selected business object and hands the core to the base refresh. Refresh and Reset run
 * either inline or, when constructed with refreshAsync, through async void methods serialized by a
 * one-slot semaphore, with core creation moved to a thread-pool task. CreateCore stores the new
 * model in a field that GetPages passes to the single main page, so pages use the model created
 * alongside the latest core.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Microsoft.Practices.Prism;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    public class MasterViewModel : UserSelectionConfiguratorMainViewModel
    {
        #region Fields

        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IPopupService _popupService;
        /// <summary>
        /// Fixed at construction; decides whether Refresh and Reset take the inline path or the
        /// semaphore-guarded async path.
        /// </summary>
        private readonly bool _refreshAsync;
        private readonly IBaseProductService _productService;
        /// <summary>
        /// Initial and maximum count of one: at most one async refresh or reset runs at a time, and
        /// a CurrentCount of zero means one is in progress.
        /// </summary>
        private readonly SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1, 1);
        private readonly ITextAppComponent _textAppComponent;
        private readonly IUserSelectionService _userSelectionService;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;
        /// <summary>
        /// Replaced by every CreateCore call and read by GetPages.
        /// </summary>
        private SiriusModel _model;
        /// <summary>
        /// Business object the next core is built for; it stays set between refreshes.
        /// </summary>
        private IBusinessObject _selectedBusinessObject;

        #endregion

        #region Constructor

        public MasterViewModel(string moduleNameId, IChangeTrackingService changeTrackingService,
            IDialogService dialogService, ILocaleAppComponent localeAppComponent, ILogger logger,
            ITextAppComponent textAppComponent, IInfoWaitingPopUpService waitingPopUpService,
            ICommercialService commercialService, IUserSelectionService userSelectionService,
            IConfigurationWizardService configurationWizardService, IBaseProductService productService,
            IPopupService popupService,
            bool refreshAsync = false)
            : base(moduleNameId, userSelectionService)
        {
            _changeTrackingService = changeTrackingService;
            _dialogService = dialogService;
            _localeAppComponent = localeAppComponent;
            _logger = logger;
            _textAppComponent = textAppComponent;
            _waitingPopUpService = waitingPopUpService;
            _commercialService = commercialService;
            _userSelectionService = userSelectionService;
            _configurationWizardService = configurationWizardService;
            _productService = productService;
            _popupService = popupService;
            _refreshAsync = refreshAsync;
        }
        #endregion
        /// <summary>
        /// Read only when the main page is created, so a change affects pages built by later
        /// refreshes.
        /// </summary>
        public bool FastMode { get; set; }

        #region Methods

        /// <summary>
        /// The model initializer, factory and persistence manager all take the current
        /// _selectedBusinessObject or the new model, so that field must be set before this runs.
        /// </summary>
        private UserSelectionConfiguratorCore CreateCore()
        {
            // create model
            _model = new SiriusModel(_configurationWizardService, _productService, _popupService);
            var modelInitializer = new SiriusModelInitializer(_model);

            // create core
            var configuratorFactory = new SiriusConfiguratorFactory(_configurationWizardService,
                _productService, modelInitializer, _selectedBusinessObject);
            var core = new UserSelectionConfiguratorCore(
                new SiriusPersistenceManagerWithActions(_logger, _selectedBusinessObject, _userSelectionService),
                _changeTrackingService, configuratorFactory, modelInitializer, _textAppComponent, _commercialService,
                _waitingPopUpService, _localeAppComponent,
                _dialogService, _userSelectionService);

            // return core
            return core;
        }

        /// <summary>
        /// Yields exactly one page: the core's "MainPage" page together with the model from the
        /// latest CreateCore, FastMode and the async flag.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            // use configurator core and create pages
            yield return new MainPageViewModel(core, core.GetPage("MainPage"), _model, FastMode, _refreshAsync);
        }

        public void Refresh(Device device)
        {
            // In async mode RefreshAsync overwrites this with the service's current selection.
            _selectedBusinessObject = device;
            Refresh();
        }

        public override void Refresh()
        {
            if (_refreshAsync)
            {
                RefreshAsync();
                return;
            }

            // The parameterless base refresh runs before the object check, so it takes effect even
            // when no core is built below.
            base.Refresh();

            // remember device
            if (_selectedBusinessObject == null)
            {
                // The service is asked only when nothing is remembered, so later inline refreshes
                // keep using the same object until Refresh(Device) replaces it.
                _selectedBusinessObject = _userSelectionService.GetSelectedBusinessObject();
            }

            // still null?
            if (_selectedBusinessObject == null)
            {
                return;
            }

            // create core
            var core = CreateCore();

            // refresh with core
            base.Refresh(core);
            // Loaded is set only after a core has been applied; the early return leaves it as it
            // was.
            Loaded = true;
        }

        public override void Reset()
        {
            if (_refreshAsync)
            {
                ResetAsync();
                return;
            }

            base.Reset();
        }

        /// <summary>
        /// Being async void, it lets Refresh return without waiting for completion, and its
        /// exceptions never reach the caller.
        /// </summary>
        private async void RefreshAsync()
        {
            // Get BO to see if it has changed
            var bo = _userSelectionService.GetSelectedBusinessObject();

            // Is there another refresh pending AND is the selected BO the same object as last time?
            if (_refreshSemaphore.CurrentCount == 0 && ReferenceEquals(_selectedBusinessObject, bo))
            {
                // ignore
                return;
            }

            // ignore if bo is null ... could happen if other thread resets
            if (bo == null)
            {
                return;
            }

            // wait for semaphore
            await _refreshSemaphore.WaitAsync().ConfigureAwait(true);

            // Example: a second call for the same object while the first holds the semaphore
            // returns at the skip check above; a call for a different object waits and rebuilds
            // once the first releases. ConfigureAwait(true) resumes on the captured context, so
            // both base refresh calls run there while only CreateCore runs on the thread pool.
            try
            {
                // remember device
                _selectedBusinessObject = bo;

                // refresh and try that will show loading animation
                base.Refresh();

                // run creation of core in separate task
                var core = await Task.Run(() => CreateCore()).ConfigureAwait(true);

                // refresh with core
                base.Refresh(core);
                Loaded = true;
            }
            finally
            {
                // Released in finally so a failing CreateCore or base refresh does not block every
                // later refresh and reset.
                _refreshSemaphore.Release();
            }
        }

        /// <summary>
        /// Uses the same skip rule and semaphore as RefreshAsync, so a reset never interleaves with
        /// a running refresh; unlike RefreshAsync it has no null check and proceeds when the
        /// selection is empty.
        /// </summary>
        private async void ResetAsync()
        {
            // Get BO to see if it has changed
            var bo = _userSelectionService.GetSelectedBusinessObject();

            // Is there another refresh pending AND is the selected BO the same object as last time?
            if (_refreshSemaphore.CurrentCount == 0 && ReferenceEquals(_selectedBusinessObject, bo))
            {
                // ignore
                return;
            }

            // wait for semaphore
            await _refreshSemaphore.WaitAsync().ConfigureAwait(true);

            try
            {
                base.Reset();
            }
            finally
            {
                _refreshSemaphore.Release();
            }
        }

        #endregion
    }
}
