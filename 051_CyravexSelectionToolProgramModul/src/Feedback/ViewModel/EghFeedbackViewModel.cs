/*
 * Feedback dialog view model that takes no constructor arguments. It pulls the messenger,
 * editions, locale, text and logger services from the ServiceLocator, then asks
 * FeedbackPresenterFactory for the presenter the dialog shows.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Modules.Feedback.ViewModel
{
    public class EghFeedbackViewModel : DialogViewModelBase
    {
        private IEditionsService _editionsService;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;        
        private IMessenger _messenger;
        private ITextAppComponent _textAppComponent;

        public const string ApplikationModuleName = "Feedback";

        public EghFeedbackViewModel() : base(ApplikationModuleName)
        {
            // Services are fetched before Init because Init copies them into FeedbackMetaInfos;
            // each must already be registered with the locator when the view model is created.
            DefineServices();
            Init();
        }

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
            var metaInfos = new FeedbackMetaInfos { Messenger = _messenger, EditionService = _editionsService, LocaleAppComponent = _localeAppComponent, TextProvider = _textAppComponent, Logger = _logger};
            ContentPresenter = FeedbackPresenterFactory.GetPresenter(metaInfos);
        }

        /// <summary>
        /// Drops the presenter before the base reset; Init is not run again, so ContentPresenter
        /// stays null afterwards.
        /// </summary>
        public override void Reset()
        {
            ContentPresenter = null;
            base.Reset();
        }

        public IFeedbackPresenter ContentPresenter { get; set; }    
    }
}
