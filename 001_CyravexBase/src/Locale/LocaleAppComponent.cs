using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Settings;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Locale
{
    /// <summary>
    /// Holds the culture of the application and the culture of the preview. Of the supported
    /// cultures, those whose program texts the data folder holds are installed; the application
    /// starts in the installed culture of the settings' Language or of the system, else in the
    /// fallback culture. The application culture is kept in the settings and switches the culture
    /// of the calling thread.
    /// </summary>
    public class LocaleAppComponent : ILocaleAppComponent
    {
        private const string ProgramTextsFile = "TextsProgram_{0}.xml";

        private readonly List<CultureInfo> _installedCultures;
        private readonly List<CultureInfo> _supportedCultures = Globalization.SupportedCultures.GetAll().ToList();
        private readonly List<CultureInfo> _supportedCulturesPreview = Globalization.SupportedCultures.GetAllIpcCultures().ToList();
        private readonly IAppSettingsBase _appSettings;
        private CultureInfo _currentCulture;

        /// <summary>
        /// The program hands in its settings, as the component is built before the service locator is set.
        /// </summary>
        public LocaleAppComponent(IXmlResourceService xmlResourceService, IAppSettingsBase appSettings = null)
        {
            _appSettings = appSettings;
            _installedCultures = _supportedCultures.Where(culture => HasProgramTexts(xmlResourceService, culture)).ToList();

            SetCurrentCulturePreviewFromSystem();

            // The language stored in the settings (also set by the start arguments) wins over the
            // language of the system.
            var storedCulture = GetCulture(_installedCultures, AppSettings?.Language);
            if (storedCulture != null)
            {
                CurrentCulture = storedCulture;
                return;
            }
            SetCurrentCultureFromSystem();
        }

        /// <summary>
        /// Setting another culture raises CultureChanging, switches the culture of the calling
        /// thread and of threads started later, stores the language and then raises CultureChanged.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return _currentCulture; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                if (value.Equals(_currentCulture))
                {
                    return;
                }

                CultureChanging?.Invoke(value);

                _currentCulture = value;
                // Formats need a specific culture, so "de" formats as "de-DE".
                var formatCulture = CultureInfo.CreateSpecificCulture(value.Name);
                Thread.CurrentThread.CurrentCulture = formatCulture;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentCulture = formatCulture;
                CultureInfo.DefaultThreadCurrentUICulture = value;

                var appSettings = AppSettings;
                if (appSettings != null && appSettings.Language != value.TwoLetterISOLanguageName)
                {
                    appSettings.Language = value.TwoLetterISOLanguageName;
                }

                CultureChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Used for the texts of the preview only; changing it raises no event.
        /// </summary>
        public CultureInfo CurrentCulturePreview { get; set; }

        public CultureInfo FallbackCulture => Globalization.SupportedCultures.FallbackCulture;

        public IEnumerable<CultureInfo> InstalledCultures => _installedCultures;

        public IEnumerable<CultureInfo> SupportedCultures => _supportedCultures;

        public IEnumerable<CultureInfo> SupportedCulturesPreview => _supportedCulturesPreview;

        /// <summary>
        /// The settings are optional: without them the culture is not kept between sessions.
        /// </summary>
        private IAppSettingsBase AppSettings => _appSettings ?? ServiceLocator.Current.TryGetInstance<IAppSettingsBase>();

        public event Action<CultureInfo> CultureChanged;

        public event Action<CultureInfo> CultureChanging;

        /// <summary>
        /// Takes the installed culture of the system's language, or the fallback culture.
        /// </summary>
        public void SetCurrentCultureFromSystem()
        {
            CurrentCulture = GetCulture(_installedCultures, CultureInfo.InstalledUICulture.TwoLetterISOLanguageName) ?? FallbackCulture;
        }

        /// <summary>
        /// Takes the preview culture of the system's language, or the fallback culture.
        /// </summary>
        public void SetCurrentCulturePreviewFromSystem()
        {
            CurrentCulturePreview = GetCulture(_supportedCulturesPreview, CultureInfo.InstalledUICulture.TwoLetterISOLanguageName) ?? FallbackCulture;
        }

        private static CultureInfo GetCulture(IEnumerable<CultureInfo> cultures, string language)
        {
            return cultures.FirstOrDefault(culture => culture.TwoLetterISOLanguageName == language);
        }

        private static bool HasProgramTexts(IXmlResourceService xmlResourceService, CultureInfo culture)
        {
            try
            {
                using (var reader = xmlResourceService.GetApplicationDataXml(string.Format(ProgramTextsFile, culture.TwoLetterISOLanguageName)))
                {
                    return reader != null;
                }
            }
            catch (Exception)
            {
                // The resource service throws for a missing file.
                return false;
            }
        }
    }
}
