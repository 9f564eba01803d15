/*
 * Feedback dialog view model whose services arrive through the constructor. It bundles them into
 * FeedbackMetaInfos and keeps the presenter that FeedbackPresenterFactory returns, which the
 * dialog shows through ContentPresenter.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Logging;
using Cyravex.Messaging;

namespace Cyravex.SelectionTool.Program.Modules.Feedback.ViewModel
{
    public class FeedbackViewModel : DialogViewModelBase
    {
        private readonly IEditionsService _editionsService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly ITextAppComponent _textAppComponent;

        /// <summary>
        /// FeedbackModule uses this name both to register the module and to filter the state
        /// machine's dialog states.
        /// </summary>
        public const string ApplikationModuleName = "Feedback";

        public FeedbackViewModel(IMessenger messenger, IEditionsService editionsService, ILocaleAppComponent localeAppComponent,
            ITextAppComponent textAppComponent, ILogger logger) : base(ApplikationModuleName)
        {
            _messenger = messenger;
            _editionsService = editionsService;
            _localeAppComponent = localeAppComponent;
            _textAppComponent = textAppComponent;
            _logger = logger;
            // Init runs last because it reads all five fields.
            Init();
        }

        private void Init()
        {
            var metaInfos = new FeedbackMetaInfos { Messenger = _messenger, EditionService = _editionsService, LocaleAppComponent = _localeAppComponent, TextProvider = _textAppComponent, Logger = _logger};
            ContentPresenter = FeedbackPresenterFactory.GetPresenter(metaInfos);
        }

        /// <summary>
        /// Clears the presenter before the base reset; nothing here recreates it, so a reset
        /// instance has no presenter.
        /// </summary>
        public override void Reset()
        {
            ContentPresenter = null;
            base.Reset();
        }
        
        public IFeedbackPresenter ContentPresenter { get; set; } 
    }
}
