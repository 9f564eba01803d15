/*
 * Builds the presenter for the license screen from an AboutLicenseMetaInfos bundle. GetPresenter
 * first runs CheckMetaInfos, which throws ArgumentNullException for a null bundle or for any of
 * its nine required members left null. It then returns StartupLicenseViewModel when
 * IsApplicationStartup is set and AboutLicenseViewModel otherwise.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense
{
    public class AboutLicensePresenterFactory
    {
        #region Methods

        /// <summary>
        /// Checks run in a fixed order and stop at the first null found, so the exception names
        /// only that member; a second missing member shows up only once the first is supplied.
        /// </summary>
        private static void CheckMetaInfos(AboutLicenseMetaInfos metaInfos)
        {
            if (metaInfos == null)
                throw new ArgumentNullException(nameof(metaInfos));

            if (metaInfos.ProductService == null)
                throw new ArgumentNullException(nameof(metaInfos.ProductService));

            if (metaInfos.AppSettings == null)
                throw new ArgumentNullException(nameof(metaInfos.AppSettings));

            if (metaInfos.CommercialService == null)
                throw new ArgumentNullException(nameof(metaInfos.CommercialService));

            if (metaInfos.EditionsService == null)
                throw new ArgumentNullException(nameof(metaInfos.EditionsService));

            if (metaInfos.LocaleAppComponent == null)
                throw new ArgumentNullException(nameof(metaInfos.LocaleAppComponent));

            if (metaInfos.ShortcutService == null)
                throw new ArgumentNullException(nameof(metaInfos.ShortcutService));

            if (metaInfos.StatisticsService == null)
                throw new ArgumentNullException(nameof(metaInfos.StatisticsService));

            if (metaInfos.TextProvider == null)
                throw new ArgumentNullException(nameof(metaInfos.TextProvider));

            if (metaInfos.Logger == null)
                throw new ArgumentNullException(nameof(metaInfos.Logger));
        }

        public static IAboutLicensePresenter GetPresenter(AboutLicenseMetaInfos metaInfos)
        {
            CheckMetaInfos(metaInfos);

            // Both view models receive the same bundle, already checked, so neither needs to
            // repeat these null checks.
            if (metaInfos.IsApplicationStartup)
                return new StartupLicenseViewModel(metaInfos);

            return new AboutLicenseViewModel(metaInfos);
        }

        #endregion
    }
}
