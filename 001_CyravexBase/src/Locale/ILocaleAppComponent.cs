/*
 * Describes a component holding a current culture and a separate preview culture, each with its
 * own supported list, plus a fallback and the installed cultures; CultureChanging and
 * CultureChanged pass the culture involved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cyravex.Base.Locale
{
    public interface ILocaleAppComponent
    {
        CultureInfo CurrentCulture { get; set; }
        CultureInfo CurrentCulturePreview { get; set; }
        CultureInfo FallbackCulture { get; }

        IEnumerable<CultureInfo> InstalledCultures { get; }
        IEnumerable<CultureInfo> SupportedCultures { get; }
        IEnumerable<CultureInfo> SupportedCulturesPreview { get; }

        void SetCurrentCultureFromSystem();
        void SetCurrentCulturePreviewFromSystem();
        event Action<CultureInfo> CultureChanged;
        event Action<CultureInfo> CultureChanging;
    }
}
