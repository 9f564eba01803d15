/*
 * Writes per-user registry entries for the entry assembly under HKEY_CURRENT_USER. One part stores
 * the assembly's location and file version under a fixed application key. The other registers a
 * file-extension association with a display name, an open command and an icon. Each step returns
 * quietly when a key cannot be obtained, and anything written before that point stays in place.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

using Cyravex.Reflection;

namespace Cyravex.Base.Settings
{
    /// <summary>Provides methods and constants for TST registry management.
    /// </summary>
    public static class RegistryHelper
    {
        #region Constants

        public const string TstRegistrySubKey = @"SOFTWARE\SiemensIndustryConfiguration\TiaSelectionTool\";

        public const string PathKeyName = "Path";
        public const string LatestVersionKeyName = "LatestVersion";

        private const string FileExtensionSubKey = @"Software\Classes\";
        private const string FileExtension = ".tia";

        #endregion

        #region Methods

        /// <summary>Inserts the registry path inside the current user hive.
        /// </summary>
        public static void InsertRegistryPath()
        {
            RegistryKey currentUserKey = Registry.CurrentUser;
            // Opens the existing key for writing, or creates it when absent. A null result stops
            // before any value is written.
            RegistryKey tstSubKey = currentUserKey.OpenSubKey(TstRegistrySubKey, true) ?? currentUserKey.CreateSubKey(TstRegistrySubKey);

            if (tstSubKey == null)
            {
                return;
            }

            Assembly entryAssembly = AssemblyHelper.GetEntryAssembly();

            SetValue(tstSubKey, PathKeyName, entryAssembly.Location, RegistryValueKind.String);

            // The version is read from the file's version resource, not from the assembly version.
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(entryAssembly.Location);
            SetValue(tstSubKey, LatestVersionKeyName, fileVersionInfo.FileVersion, RegistryValueKind.Unknown);
        }

        /// <summary>
        /// Removes any existing value of that name before writing the new one. A missing value is
        /// simply created.
        /// </summary>
        public static void SetValue(RegistryKey registryKey, string keyName, string value,
            RegistryValueKind valueKind)
        {
            object oldValue = registryKey.GetValue(keyName);
            if (oldValue != null)
            {
                registryKey.DeleteValue(keyName);
            }

            registryKey.SetValue(keyName, value, valueKind);
        }

        /// <summary>Registers the .tia file extension for the current user.
        /// </summary>
        public static void RegisterTiaFileExtension()
        {
            RegistryKey tiaExtensionKey = Registry.CurrentUser.CreateSubKey(FileExtensionSubKey + FileExtension);

            if (tiaExtensionKey == null)
            {
                return;
            }

            // The empty value name sets the key's default value, which here is the display name of
            // the file type.
            tiaExtensionKey.SetValue("", "Tia Selection Tool Project");
            tiaExtensionKey.Close();

            tiaExtensionKey = Registry.CurrentUser.CreateSubKey(FileExtensionSubKey + FileExtension + @"\Shell\Open\command");

            if (tiaExtensionKey == null)
            {
                return;
            }

            // The command quotes the executable path and passes the opened file as "%L", which the
            // shell replaces with the file's long path.
            tiaExtensionKey.SetValue("", "\"" + AssemblyHelper.GetEntryAssembly().Location + "\" \"%L\"");
            tiaExtensionKey.Close();

            tiaExtensionKey = Registry.CurrentUser.CreateSubKey(FileExtensionSubKey + FileExtension + @"\DefaultIcon");

            if (tiaExtensionKey == null)
            {
                return;
            }

            // The icon path is the entry assembly's folder followed by a fixed relative path under
            // data.
            tiaExtensionKey.SetValue("", AssemblyHelper.GetEntryAssemblyFolder() + @"\data\Graphics\Icon\TST_Logo.ico");
            tiaExtensionKey.Close();
        }

        #endregion
    }
}
