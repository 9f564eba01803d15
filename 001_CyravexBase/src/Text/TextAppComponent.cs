/*
 * Resolves text ids to localized strings through the locale text service and re-raises culture
 * changes as its own TextChanged event. Cultures are fetched from the service locator on each
 * access rather than from the constructor argument.
 */
using System;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Base.Text
{
    public class TextAppComponent : ITextAppComponent
    {
        private readonly ILocaleTextService _localeTextService;

        public CultureInfo CurrentCulture => ServiceLocator.Current.GetInstance<ILocaleAppComponent>()?.CurrentCulture;
        private CultureInfo CurrentCulturePreview => ServiceLocator.Current.GetInstance<ILocaleAppComponent>()?.CurrentCulturePreview;

        /// <inheritdoc />
        public event Action<CultureInfo> TextChanged;

        public TextAppComponent(ILocaleAppComponent localeAppComponent, ILocaleTextService localeTextService)
        {
            _localeTextService = localeTextService;

            localeAppComponent.CultureChanged += OnCultureChanged;
        }

        /// <inheritdoc />
        public string GetText(string uid)
        {
           // Always passes EditionsFilterMode.All; a null culture reaches the service if the
           // locator returns no locale component.
           return _localeTextService.GetText(uid, CurrentCulture, EditionsFilterMode.All);
        }

        /// <inheritdoc />
        public string GetTextPreview(string uid)
        {
            return _localeTextService.GetText(uid, CurrentCulturePreview, EditionsFilterMode.All);
        }

        /// <inheritdoc />
        public string GetText(Enum enumValue, string spliter = "_")
        {
            // Example: the enum value Color.Red with the default splitter gives the id
            // "Color_Red", using the type's simple name without its namespace.
            var textId = $"{enumValue.GetType().Name}{spliter}{enumValue}";

            return GetText(textId);
        }

        private void OnCultureChanged(CultureInfo culture)
        {
            TextChanged?.Invoke(culture);
        }

        /// <inheritdoc />
        public void Dispose()
        {}
    }
}
