/*
 * Holds the fixed names, paths, registry locations and version limit that the sizer view model
 * uses to find the installed sizer, name its project file and check whether it may be used.
 */
namespace Cyravex.Talnedor.Product.SizerConfigurator.Helpers
{
    public class SizerConstants
    {
        /// <summary>
        /// Wow6432Node is where 64-bit Windows keeps the uninstall entries of 32-bit programs.
        /// Refresh scans this key first, and scans RegistryKeyWin32 only when no executable path
        /// has been found.
        /// </summary>
        public const string RegistryKeyWin64 = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        public const string RegistryKeyWin32 = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

        public const string SizerConfiguration = "SizerConfiguration";

        public const string BasisConfiguration = "BasisConfiguration.sztst";

        public const string MetaDataXml = "MetaData.xml";
        public const string ConfigurationXml = "Configuration.xml";

        public const string TempFolderName = "temp";

        public const string Extension = ".sztst";

        public const string SizerExePath = "bin\\u7wsifax.exe";

        public const string Sizer = "SIZER";
        public const string Database = "Database";
        public const string DisplayName = "DisplayName";
        public const string DisplayVersion = "DisplayVersion";
        public const string InstallLocation = "InstallLocation";

        public const string GermanUrl = "http://www.drive-sizer.example/de/sizer.aspx";
        public const string EnglishUrl = "http://www.drive-sizer.example/en/sizer.aspx";

        public const double MinimalSizerVersion = 3.13;

        public const string SiemensNamespace = "http://drive-vendor.example";
    }
}
