/*
 * Setting keys in three groups: view keys under a dotted Settings.View prefix, plain general keys,
 * and dotted price source keys.
 */
namespace Cyravex.Base.SelectionTool.Settings
{
    /// <summary>
    /// contants for the application settings of SGA.
    /// </summary>
    public struct AppSettingsConstants
    {
        public const string LastUsedView = "Settings.View.Last",
                            PortalView = "Settings.View.Portal",
                            ProjectView = "Settings.View.Project";

        public const string Language = "Language",
                            RecentFiles = "RecentFiles",
                            StartView = "StartView",
                            Contacts = "Contacts",
                            DefaultSaveRecentFiles = "FileTypes_Recent",
                            DefaultSaveCloud = "FileTypes_Cloud",
                            DefaultSaveLocal = "FileTypes_Local";

        public const string DefaultPriceSourceList = "Settings.PriceSource.List",
                            DefaultPriceSourceUser = "Settings.PriceSource.User";
    }
}
