/*
 * Creates and repairs desktop .lnk shortcuts through the Windows Script Host COM object. Both
 * public methods build the path from the current user's desktop folder, the shortcut name and a
 * .lnk extension. CheckShortcut changes only a shortcut that already exists, setting its working
 * directory to the target's folder when that directory is empty or contains "file".
 * CreateShortcutOnDesktop instead sets the working directory to the entry assembly's folder.
 */
using System;
using System.IO;
using IWshRuntimeLibrary;
using Cyravex.Base.Services;
using Cyravex.Reflection;

namespace Cyravex.SelectionTool.Platform.Os
{
    public class ShortcutService : IShortcutService
    {
        public void CheckShortcut(string shortcutName)
        {
            WshShell wsh = new WshShell();

            string shortcutDirectory = string.Format("{0}\\{1}.lnk",
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                shortcutName);

            if (!System.IO.File.Exists(shortcutDirectory))
                return;

            // For a path that already exists, CreateShortcut loads that shortcut for editing
            // rather than starting a new one.
            dynamic shortcut = wsh.CreateShortcut(shortcutDirectory);

            if (!string.IsNullOrEmpty(shortcut.WorkingDirectory) && !shortcut.WorkingDirectory.Contains("file"))
                return;

            shortcut.WorkingDirectory = Path.GetDirectoryName(shortcut.TargetPath);
            shortcut.Save();
        }

       

        private static void CreateShortcut(string shortcutPath, string applicationPath, string description = null)
        {
            WshShell wsh = new WshShell();
            dynamic shortcut = wsh.CreateShortcut(shortcutPath);
            shortcut.TargetPath = applicationPath;
            shortcut.WorkingDirectory = Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location);
            if (!string.IsNullOrEmpty(description))
                shortcut.Description = description;
            shortcut.Save();
        }

        public void CreateShortcutOnDesktop(string shortcutName, string applicationPath, string description = null)
        {
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            CreateShortcut(string.Format("{0}\\{1}.lnk", desktopPath, shortcutName), applicationPath, description);
        }
    }
}
