/*
 * Groups the fixed names the update code shares: archive and folder names, updater command-line
 * switches, the updater's text ids and the name of the file the updater info is saved to.
 */
using Cyravex.IO;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    internal struct UpdateConstants
    {
        /// <summary>
        /// These names are built from the zip extension at type initialization, which is why they
        /// are static readonly rather than const.
        /// </summary>
        public static readonly string DownloadSources = string.Concat("Sources", FileConstants.Extensions.Zip);
        public static readonly string DownloadUpdater = string.Concat("TstUpdater", FileConstants.Extensions.Zip);
        public const string UpdateFolder = "Updates";

        /// <summary>
        /// Switch names for the updater's command line.
        /// </summary>
        public struct UpdaterArguments
        {
            public const string ProcessId = "-pid";
            public const string ProcessName = "-processName";
            public const string TstArguments = "-tstArguments";
        }

        public struct TextIds
        {
            /// <summary>
            /// Yields 17 ids lazily on each enumeration. GetUpdaterTexts in
            /// TstUpdaterInfosExtensions turns them into dictionary keys, so the ids must stay
            /// unique.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return "Updater.Close";
                    yield return "Updater.DownloadManually";
                    yield return "Updater.Header";
                    yield return "Updater.NotSupportedWindows";
                    yield return "Updater.Progress.Completed";
                    yield return "Updater.Progress.Init";
                    yield return "Updater.Progress.SpiceCad.Add";
                    yield return "Updater.Progress.SpiceCad.Backup";
                    yield return "Updater.Progress.SpiceCad.Delete";
                    yield return "Updater.Progress.TstCloud.Add";
                    yield return "Updater.Progress.TstCloud.Delete";
                    yield return "Updater.Progress.TstCloud.Edit";
                    yield return "Updater.SendException";
                    yield return "Updater.ShowException";
                    yield return "Updater.SubHeader";
                    yield return "Updater.Title";
                    yield return "Updater.TstDirectDownload";
                }
            }
        }

        public const string TstUpdater = "TstUpdater.exe";
        /// <summary>
        /// A file name with no extension; Save writes the updater info JSON to it inside the target
        /// folder.
        /// </summary>
        public const string TstUpdaterInfosFile = "TstUpdaterInfos";
    }
}
