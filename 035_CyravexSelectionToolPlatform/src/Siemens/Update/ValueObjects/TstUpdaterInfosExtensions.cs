/*
 * Builds and saves the JSON info file for the updater. Create writes a new record with versions
 * and paths, and PrepareForUpdater completes an existing record with the current process,
 * localized texts and language. Both end in Save, which writes TstUpdaterInfos into an existing
 * folder and returns the file's path.
 */
using Cyravex.Reflection;
using Cyravex.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects
{
    public static class TstUpdaterInfosExtensions
    {
        /// <summary>
        /// Unlike PrepareForUpdater, this does not return the saved file's path. targetFolder must
        /// exist, or Save throws.
        /// </summary>
        public static void Create(
            bool licenseConfirmationRequired,
            string updaterExePath,
            string targetFolder,
            string updateSystem,
            string oldVersion,
            string newVersion)
        {
            if (string.IsNullOrEmpty(updaterExePath))
                throw new ArgumentNullException("updaterExePath");

            var infos = new TstUpdaterInfos
            {
                LicenseConfirmationRequired = licenseConfirmationRequired,
                UpdaterExePath = updaterExePath,
                UpdateSystem = updateSystem,
                OldVersion = oldVersion,
                NewVersion = newVersion
            };

            Save(infos, targetFolder);
        }

        private static Dictionary<string, string> GetUpdaterTexts(ITextProvider<string> textProvider)
        {
            if (textProvider == null)
                throw new ArgumentNullException("textProvider");

            // AsParallel calls GetText from several threads at once, so the text provider must
            // allow concurrent calls.
            return UpdateConstants.TextIds.All.AsParallel().ToDictionary(id => id, textProvider.GetText);
        }

        public static string PrepareForUpdater(this TstUpdaterInfos infos, string targetUpdateFolder, ITextProvider<string> textProvider)
        {
            if (textProvider == null)
                throw new ArgumentNullException("textProvider");

            var currentApp = Process.GetCurrentProcess();

            infos.Texts = GetUpdaterTexts(textProvider);
            infos.ProcessId = currentApp.Id;
            infos.ProcessName = currentApp.ProcessName;
            infos.TstAppDirectory = AssemblyHelper.GetEntryAssemblyFolder();
            // The two-letter ISO code of the provider's current culture, such as "de".
            infos.Language = textProvider.CurrentCulture.TwoLetterISOLanguageName;

            return Save(infos, targetUpdateFolder);
        }

        /// <summary>
        /// Overwrites any earlier file in the folder. An empty name or a missing folder throws
        /// before anything is written.
        /// </summary>
        public static string Save(this TstUpdaterInfos infos, string targetFolder)
        {
            if (string.IsNullOrEmpty(targetFolder))
                throw new ArgumentNullException("targetFolder");

            if (!Directory.Exists(targetFolder))
                throw new DirectoryNotFoundException(string.Format("Directory with name '{0}' was not found.", targetFolder));

            var targetFile = Path.Combine(targetFolder, UpdateConstants.TstUpdaterInfosFile);

            UpdateHelper.WriteJsonFileData(targetFile, infos);

            return targetFile;
        }
    }
}
