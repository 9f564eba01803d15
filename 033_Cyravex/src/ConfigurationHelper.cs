using System.Configuration;

namespace Cyravex
{
    /// <summary>
    /// Reads the configured values from the application's settings (appSettings of the .config
    /// file), keyed by the member name; a value that is not configured is null. Callers join the
    /// folder values by plain concatenation, so these are configured ending with a separator.
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// The configured data folder path, relative to the application folder.
        /// </summary>
        public static string DataFolderPath => ConfigurationManager.AppSettings[nameof(DataFolderPath)];

        public static string MediaInformationsPath => ConfigurationManager.AppSettings[nameof(MediaInformationsPath)];

        public static string MediaInformationsFile => ConfigurationManager.AppSettings[nameof(MediaInformationsFile)];

        public static string BreakingNewsFile => ConfigurationManager.AppSettings[nameof(BreakingNewsFile)];

        public static string SharedContentPath => ConfigurationManager.AppSettings[nameof(SharedContentPath)];

        public static string ExportGraphicsPath => ConfigurationManager.AppSettings[nameof(ExportGraphicsPath)];

        public static string GraphicsPath => ConfigurationManager.AppSettings[nameof(GraphicsPath)];

        public static string NetworkGraphicsPath => ConfigurationManager.AppSettings[nameof(NetworkGraphicsPath)];

        public static string VirtualDirectoryRootPath => ConfigurationManager.AppSettings[nameof(VirtualDirectoryRootPath)];

        public static string TargetServer => ConfigurationManager.AppSettings[nameof(TargetServer)];

        /// <summary>
        /// The name of the request header that carries the caller's network.
        /// </summary>
        public static string OriginalRemoteNet => ConfigurationManager.AppSettings[nameof(OriginalRemoteNet)];

        /// <summary>
        /// The configured connection code that selects the web service root addresses.
        /// </summary>
        public static string ConnectionCode => ConfigurationManager.AppSettings[nameof(ConnectionCode)];
    }
}
