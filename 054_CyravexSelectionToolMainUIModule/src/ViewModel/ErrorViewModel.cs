/*
 * Builds a feedback presenter for display and exposes a close signal for the view. The constructor
 * resolves messenger, editions, locale, text and logging services from the global service locator.
 * It then passes them in a FeedbackMetaInfos object to FeedbackPresenterFactory, whose result
 * becomes ContentPresenter. The close command only sets CloseSignal to true, and Reset drops the
 * presenter before the base reset runs.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Text;
using Cyravex.Text;

namespace Cyravex.SelectionTool.MainUIModule.ViewModel
{
    public class ErrorViewModel : ViewModelBase
    {
        #region Constants and Fields

        public const string ApplikationModuleName = "Feedback";

        private bool _closeSignal;
        private IEditionsService _editionsService;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        private IMessenger _messenger;
        private ITextAppComponent _textAppComponent;

        #endregion Constants and Fields

        #region Constructors and Destructors

        public ErrorViewModel()
        {
            // Services must be resolved before Init, because Init copies these fields into the
            // meta-info object; swapping the two calls would hand the factory null services.
            DefineServices();
            OnButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute);
            Init();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public bool CloseSignal
        {
            get
            {
                return _closeSignal;
            }
            set
            {
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        public IFeedbackPresenter ContentPresenter { get; set; }

        public DelegateCommand OnButtonCloseCommand { get; }

        #endregion Public Properties

        #region Methods

        private void DefineServices()
        {
            _messenger = ServiceLocator.Current.GetInstance<IMessenger>();
            _editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _logger = ServiceLocator.Current.GetInstance<ILogger>();
        }

        private void Init()
        {
            // The text component is cast to ITextProvider<string>; if the resolved instance does
            // not implement that interface, the cast throws InvalidCastException and construction
            // fails.
            var metaInfos = new FeedbackMetaInfos
            {
                Messenger = _messenger,
                EditionService = _editionsService,
                LocaleAppComponent = _localeAppComponent,
                TextProvider = (ITextProvider<string>)_textAppComponent,
                Logger = _logger
            };
            ContentPresenter = FeedbackPresenterFactory.GetPresenter(metaInfos);
        }

        private void OnButtonCloseCommandExecute()
        {
            // The setter always raises a change notification, so a bound view can react; nothing
            // here resets it to false, so a second close only notifies again with the same value.
            CloseSignal = true;
        }

        public override void Reset()
        {
            ContentPresenter = null;

            base.Reset();
        }

        #endregion Methods
    }
}
