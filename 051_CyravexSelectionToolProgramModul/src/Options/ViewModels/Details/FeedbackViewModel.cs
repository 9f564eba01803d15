/*
 * Hosts the feedback page of the options dialog. While the base constructor runs, the overridden
 * DefineServices resolves a messenger and an editions service from the service locator. The
 * constructor's Init then packs them, with the inherited locale component, text provider and
 * logger, into a FeedbackMetaInfos and asks FeedbackPresenterFactory for the presenter the view
 * binds to. Refresh forwards to that presenter, and Reset drops it before the base tears down its
 * culture subscription.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    #region Class

    internal class FeedbackViewModel : OptionsTabItemViewModel
    {
        #region Fields

        /// <summary>
        /// editionsService
        /// </summary>
        private IEditionsService _editionsService;

        /// <summary>
        /// Messenger
        /// </summary>
        private IMessenger _messenger;

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor has already called DefineServices by the time this body runs, so
        /// Init sees the resolved services rather than unset fields.
        /// </summary>
        public FeedbackViewModel(string header) : base(header)
        {
            Init();
        }

        #endregion

        //--------------------------------------------------------
        #region Properties

        /// <summary>
        /// ContentPresenter
        /// </summary>
        public IFeedbackPresenter ContentPresenter { get; set; }

        #endregion

        #region Methods

        protected override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;
            // Without a current locator both fields stay null, and Init passes those nulls into
            // the meta infos.
            if (serviceLocator == null)
                return;

            _editionsService = serviceLocator.GetInstance<IEditionsService>();
            _messenger = serviceLocator.GetInstance<IMessenger>();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            var feedbackMetaInfos = new FeedbackMetaInfos
            {
                Messenger = _messenger,
                EditionService = _editionsService,
                LocaleAppComponent = LocaleAppComponent,
                TextProvider = TextProvider,
                Logger = Logger
            };

            ContentPresenter = FeedbackPresenterFactory.GetPresenter(feedbackMetaInfos);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            // Null-conditional because Reset sets the presenter to null; a Refresh after Reset
            // only refreshes the base.
            ContentPresenter?.Refresh();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            ContentPresenter = null;
            base.Reset();
        }

        #endregion

    }

    #endregion
}
