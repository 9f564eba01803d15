/*
 * Bundles the settings and services that the about and startup license view models need into one
 * object with settable properties. It is handed to their constructors, and they reach settings,
 * text, locale, statistics, logging and product lookups through it.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ValueObjects
{
  public class AboutLicenseMetaInfos
  {
    #region Public Properties
    public IAppSettings AppSettings { get; set; }
    public ICommercialService CommercialService { get; set; }
    public IEditionsService EditionsService { get; set; }
    public bool IsApplicationStartup { get; set; }
    public ILocaleAppComponent LocaleAppComponent { get; set; }
    public ILogger Logger { get; set; }
    public IProductService ProductService { get; set; }
    public IShortcutService ShortcutService { get; set; }
    public IStatisticsService StatisticsService { get; set; }
    public ITextProvider<string> TextProvider { get; set; }
    #endregion Public Properties
  }
}
