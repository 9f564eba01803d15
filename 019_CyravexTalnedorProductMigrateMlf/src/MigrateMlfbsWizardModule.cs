/*
 * Runs the migrate wizard as a modal dialog whenever the state machine reports that the
 * "MigrateMlfbsWizard" module was selected in a dialog. Initialize subscribes the handlers; until
 * it is called, nothing here reacts. On selection, the handler records the background module,
 * builds a fresh wizard model and MasterViewModel, and shows the dialog. When the show call
 * returns, it tells the state machine to go back to that background module. The view model is torn
 * down either by its CloseSignal or by an unselect message for this module; _masterViewModel and
 * _backGroundAppModule are the state these handlers share.
 */
namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard
{
    #region

    using System;
    using Base.Locale;
    using Base.SelectionTool.Message;
    using Base.SelectionTool.Services;
    using Base.SelectionTool.States;
    using Base.Text;
    using Base.Windows.Prism.Dialogs;
    using Base.Windows.Prism.Dialogs.InfoWaiting;
    using Base.Windows.SelectionTool;
    using Business.SelectionTool.Model;
    using DesignPatterns;
    using Cyravex.Messaging;
    using IO.Excel;
    using Logging;
    using Talnedor.Product.MigrateMlfbsWizard.Helper;
    using Talnedor.Product.MigrateMlfbsWizard.ViewModels;
    using Talnedor.Product.MigrateMlfbsWizard.Views;
    using Windows.Prism;

    #endregion

    public class MigrateMlfbsWizardModule : IActivatableModule
    {
        private readonly IDialogService _dialogService;
        private readonly IExcelFile _excelFile;
        private readonly IInfoWaitingPopUpService _infoWaitingPopUpService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly Cyravex.SelectionTool.Platform.Data.XmlService.IDeviceMigrationService _migrationService;
        private readonly Business.SelectionTool.Services.ICommercialService _commercialService;
        private readonly Base.Windows.SelectionTool.IProductApplicationService _productApplicationService;
        private readonly Business.SelectionTool.Services.IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ITextAppComponent _textAppComponent;
        /// <summary>
        /// Module that was active behind the wizard, captured on selection and handed back by
        /// ResetState.
        /// </summary>
        private string _backGroundAppModule;
        /// <summary>
        /// Current wizard view model, or null when no wizard is open; DisposeWizardArea uses null
        /// to detect an already torn-down wizard.
        /// </summary>
        private MasterViewModel _masterViewModel;

        public MigrateMlfbsWizardModule(ILogger logger, IMessenger messenger, IDialogService dialogService, Business.SelectionTool.Services.IProductService productService, ISolutionGraph solutionGraph, ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent, IProductApplicationService productApplicationService,
                                         IExcelFile excelFile, IInfoWaitingPopUpService infoWaitingPopUpService, Cyravex.SelectionTool.Platform.Data.XmlService.IDeviceMigrationService migrationService, Business.SelectionTool.Services.ICommercialService commercialService)
        {
            _textAppComponent = textAppComponent;
            _logger = logger;
            _messenger = messenger;
            _dialogService = dialogService;
            _productService = productService;
            // Unlike the other dependencies, the state machine client is fetched from the service
            // locator instead of being injected.
            _stateMachineClientApplication = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<Base.SelectionTool.Services.IStateMachineClientApplication>();
            _solutionGraph = solutionGraph;
            _localeAppComponent = localeAppComponent;
            _productApplicationService = productApplicationService;
            _excelFile = excelFile;
            _infoWaitingPopUpService = infoWaitingPopUpService;
            _migrationService = migrationService;
            _commercialService = commercialService;
        }

        private void DisposeWizardArea()
        {
            // Both the close signal and the unselect message call this, so the second call finds
            // null and does nothing.
            if (_masterViewModel == null)
            {
                return;
            }
            // Unhooking first stops this module from handling any later close signal from the
            // instance being discarded.
            _masterViewModel.CloseSignal -= OnWizardDialogFinish;
            _masterViewModel.ToBeClosed = true;
            _masterViewModel.Reset();
            _masterViewModel = null;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // The subscription filter already restricts messages to this module; this check
            // repeats it.
            if (message.AppModule == "MigrateMlfbsWizard")
            {
                DisposeWizardArea();
            }
        }

        private void OnModuleInProjectSelectedState(ModuleInDialogSelectedState state)
        {
            if ((null == state) || (state.AppModule != "MigrateMlfbsWizard"))
            {
                return;
            }
            // Stored before the dialog is shown so that ResetState, run afterwards, can report it.
            _backGroundAppModule = state.BackgroundAppModule;
            try
            {
                // A new model and view model are built for every selection, so no wizard data
                // carries over between runs.
                MigrateMlfbsWizardModel migrateMlfbsWizardModel = new MigrateMlfbsWizardModel(_solutionGraph, _logger, _productService,
                                                                                              _textAppComponent, _productApplicationService, _localeAppComponent, _dialogService,
                                                                                              _excelFile, _migrationService, _infoWaitingPopUpService, _commercialService);

                _masterViewModel = new MasterViewModel(migrateMlfbsWizardModel, _localeAppComponent);
                _masterViewModel.Refresh();
                // Subscribed before the dialog is shown so that a close raised from the dialog
                // reaches OnWizardDialogFinish.
                _masterViewModel.CloseSignal += OnWizardDialogFinish;

                _dialogService.ShowModalDialog<MigrateMlfbsWizardDialog>(ownerViewModel: null, viewModel: _masterViewModel, resizeModus: DialogResizeModus.None);
                // Reached only if showing the dialog did not throw; on the exception path the
                // state machine is not sent back to the background module.
                ResetState();    
            }
            catch (Exception exception)
            {
                // The failure is logged with its cause, then a second wrapper with the same inner
                // exception is thrown to the caller; _masterViewModel may remain set on this path.
                _logger.Error(new MigrateMlfbsWizardException("Fatal error occured during migration.", exception), this);
                throw new MigrateMlfbsWizardException("Fatal Error", exception);
            }
        }

        private void OnWizardDialogFinish()
        {
            DisposeWizardArea();
        }

        private void ResetState()
        {
            // Sends this module as sender together with the recorded background module; if no
            // selection has happened yet, that value is null.
            _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, _backGroundAppModule));
        }

        #region IActivatableModule Members

        public bool Active { get; private set; }

        public void Initialize()
        {
            // Both subscriptions filter on the module name, so other modules' messages and states
            // never reach the handlers.
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => (message.AppModule == "MigrateMlfbsWizard"));
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnModuleInProjectSelectedState, state => state.AppModule == "MigrateMlfbsWizard");
        }

        #endregion
    }
}
