/*
 * Wraps a culture for display in a language list. It records whether an installed culture shares
 * its two-letter language and builds the shown name from that result.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    public class CultureInfoViewModel : ViewModelBase
    {
        private const string NotSupported = "OPT.LANG.NotSupported";
        /// <summary>
        /// Matched by two-letter language code only, so a passed "de-AT" matches an installed
        /// "de-DE"; null when nothing matches.
        /// </summary>
        private readonly CultureInfo _installedCulture;
        internal readonly CultureInfo Culture;
        private ILocaleAppComponent _localeAppComponent;

        private ITextProvider<string> _textprovider;

        public CultureInfoViewModel(CultureInfo cultureInfo)
        {
            // Services are resolved before the argument check, so a null argument throws only
            // after the locator lookups.
            DefineServices();

            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo");
            }

            string neutralCulture = cultureInfo.TwoLetterISOLanguageName;

            _installedCulture =
                _localeAppComponent.InstalledCultures.FirstOrDefault(ic => ic.TwoLetterISOLanguageName == neutralCulture);

            Culture = cultureInfo;
        }

        public string DisplayName
        {
            get
            {
                // Installed cultures show their native name; the others show the English name
                // followed by the localized text for the not-supported key.
                return IsInstalled ? Culture.NativeName : $"{Culture.EnglishName} ({_textprovider.GetText(NotSupported)})";
            }
        }

        public bool IsInstalled
        {
            get { return _installedCulture != null; }
        }

        private void DefineServices()
        {
            IServiceLocator locator = ServiceLocator.Current;

            _textprovider = locator.GetInstance<ITextProvider<string>>();
            _localeAppComponent = locator.GetInstance<ILocaleAppComponent>();
        }
    }
}
