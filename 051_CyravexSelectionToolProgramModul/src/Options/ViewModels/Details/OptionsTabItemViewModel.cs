using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Base.Services;
using Cyravex.Text;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    /// <summary>
    /// Base for every options tab: resolves shared services and keeps the header text in the
    /// current language.
    /// </summary>
    public class OptionsTabItemViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// LocalizedHeader
        /// </summary>
        private string _localizedHeader;

        /// <summary>
        ///  AppSettings
        /// </summary>
        internal IAppSettings AppSettings;

        /// <summary>
        /// CommercialService
        /// </summary>
        internal ICommercialService CommercialService;

        /// <summary>
        /// EditionsService
        /// </summary>
        internal IEditionsService EditionsService;

        /// <summary>
        /// LocaleAppComponent
        /// </summary>
        internal ILocaleAppComponent LocaleAppComponent;

        /// <summary>
        /// Logger
        /// </summary>
        internal ILogger Logger;

        /// <summary>
        /// ShortcutService
        /// </summary>
        internal IShortcutService ShortcutService;

        /// <summary>
        /// TextProvider
        /// </summary>
        internal ITextProvider<string> TextProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsTabItemViewModel"/> class.
        /// </summary>
        /// <param name="header">The header.</param>
        protected OptionsTabItemViewModel(string header)
        {
            // Header is a text key and must be set before SetHeaderText looks it up.
            Header = header;

            // Virtual call from the constructor: derived overrides run before their own
            // constructor bodies, so they must not rely on fields set there.
            DefineServices();

            // Every tab subscribes to the culture service. Reset must be called to unsubscribe, or
            // the service keeps the tab alive.
            LocaleAppComponent.CultureChanged += OnCultureChanged;

            SetHeaderText();
        }

        #endregion

        //--------------------------------------------------------
        #region Properties

        /// <summary>
        /// Gets or sets the localized header.
        /// </summary>
        /// <value>The localized header.</value>
        public string LocalizedHeader
        {
            get { return _localizedHeader; }
            set
            {
                _localizedHeader = value;
                RaisePropertyChanged(() => LocalizedHeader);
            }
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        public string Header { get; }

        #endregion

        #region Methods
        /// <summary>
        /// Defines the services.
        /// </summary>
        protected virtual void DefineServices()
        {
            // When no locator is available every service stays null, and the constructor then
            // fails on LocaleAppComponent.
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
                return;

            TextProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            AppSettings = serviceLocator.GetInstance<IAppSettings>();
            Logger = serviceLocator.GetInstance<ILogger>();
            LocaleAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            EditionsService = serviceLocator.GetInstance<IEditionsService>();
            CommercialService = serviceLocator.GetInstance<ICommercialService>();
            ShortcutService = serviceLocator.GetInstance<IShortcutService>();
        }


        /// <summary>
        /// Called when [culture changed].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnCultureChanged(CultureInfo obj)
        {
            SetHeaderText();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Detaches the handler that the constructor attached, so headers stop following
            // culture changes after a reset.
            LocaleAppComponent.CultureChanged -= OnCultureChanged;
        }

        /// <summary>
        /// Sets the header text.
        /// </summary>
        private void SetHeaderText()
        {
            // Rereads the key in the current culture, so a language switch updates the tab title
            // without rebuilding the tab.
            LocalizedHeader = TextProvider.GetText(Header);
        }
        #endregion

    }
}
