/*
 * Opens the feedback dialog when the state machine enters a dialog state naming the feedback
 * module, then returns the state machine to the background module or to waiting for input. The
 * constructor subscribes to the state machine at once. Initialize builds one view model and
 * registers it with the navigation manager under the same module name. GetFeedbackViewModel picks
 * the view model type by edition. Each dialog opening gets a fresh instance from
 * GetFeedbackViewModel, not the registered one.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.Feedback.View;
using Cyravex.SelectionTool.Program.Modules.Feedback.ViewModel;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;

namespace Cyravex.SelectionTool.Program.Modules.Feedback
{
    public class FeedbackModule : IActivatableModule
    {
        private readonly IDialogService _dialogService;
        private readonly IEditionsService _editionsService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ITextAppComponent _textAppComponent;
        private DialogViewModelBase _feedbackViewModel;

        public FeedbackModule(INavigationManager navigationManager, IUnityContainer diContainer, IDialogService dialogService,
            IEditionsService editionsService, IMessenger messenger, ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent, ILogger logger)
        {
            _navigationManager = navigationManager;
            _dialogService = dialogService;
            _editionsService = editionsService;
            _messenger = messenger;
            _localeAppComponent = localeAppComponent;
            _textAppComponent = textAppComponent;
            _logger = logger;

            // The state machine client is resolved from the container rather than injected like
            // the other services, and the subscription is live from construction, before
            // Initialize.
            _stateMachineClientApplication = diContainer.Resolve<IStateMachineClientApplication>();
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(inDialogState => OnModuleInProjectSelectedState(inDialogState),
                state => state.AppModule == FeedbackViewModel.ApplikationModuleName);
        }

        public bool Active { get; private set; }

        private DialogViewModelBase GetFeedbackViewModel()
        {
            // When IsEghEdition is true the result is EghFeedbackViewModel, which fetches its own
            // services; otherwise FeedbackViewModel is built from the injected ones.
            if (_editionsService.IsEghEdition)
            {
                return new EghFeedbackViewModel();
            }
            else
            {
                return new FeedbackViewModel(_messenger, _editionsService, _localeAppComponent, _textAppComponent, _logger);
            }
        }

        public void Initialize()
        {
            _feedbackViewModel = GetFeedbackViewModel();
            // FeedbackViewModel's name equals EghFeedbackViewModel's "Feedback" constant, so
            // either type fits this key.
            _navigationManager.RegisterModule(FeedbackViewModel.ApplikationModuleName, _feedbackViewModel);
        }

        private void OnModuleInProjectSelectedState(ModuleInDialogSelectedState state)
        {
            if (state != null && FeedbackViewModel.ApplikationModuleName == state.AppModule)
            {
                _dialogService.ShowModalDialog<FeedbackDialogWindow>(null, GetFeedbackViewModel());

                // Once ShowModalDialog returns, the state machine gets a follow-up message:
                // BackgroundAppModule is selected again if it is named, else the application is
                // reported as waiting for input.
                if (!string.IsNullOrEmpty(state.BackgroundAppModule))
                {
                    _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, state.BackgroundAppModule));
                }
                else
                {
                    _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
                }
            }
        }
    }
}
