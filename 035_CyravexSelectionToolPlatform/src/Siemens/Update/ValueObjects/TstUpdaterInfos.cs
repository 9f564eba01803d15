/*
 * Carries the data for the external updater as a JSON data contract, saved by
 * TstUpdaterInfosExtensions to the TstUpdaterInfos file. Create fills the license flag, updater
 * path, update system and both versions. PrepareForUpdater adds the texts, the process id and
 * name, the app directory and the language. Neither of them sets UpdaterWasPerformed or
 * UpdaterException.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects
{
    [DataContract(Namespace = "", Name = "tstUpdaterInfos")]
    [DebuggerDisplay("UpdaterWasPerformed={UpdaterWasPerformed} | UpdateSystem={UpdateSystem}")]
    public class TstUpdaterInfos
    {
        [DataMember(Name = "language")]
        public string Language { get; set; }

        [DataMember(Name = "licenseConfirmationRequired")]
        public bool LicenseConfirmationRequired { get; set; }

        [DataMember(Name = "newVersion")]
        public string NewVersion { get; set; }

        [DataMember(Name = "oldVersion")]
        public string OldVersion { get; set; }

        [DataMember(Name = "processId")]
        public int ProcessId { get; set; }

        [DataMember(Name = "processName")]
        public string ProcessName { get; set; }

        /// <summary>
        /// Maps each id of UpdateConstants.TextIds.All to its localized text.
        /// </summary>
        [DataMember(Name = "texts")]
        public Dictionary<string, string> Texts { get; set; }

        [DataMember(Name = "tstAppDirectory")]
        public string TstAppDirectory { get; set; }

        [DataMember(Name = "tstArguments")]
        public string[] TstArguments { get; set; }

        [DataMember(Name = "updaterException")]
        public string UpdaterException { get; set; }

        [DataMember(Name = "updaterExePath")]
        public string UpdaterExePath { get; set; }

        [DataMember(Name = "updaterWasPerformed")]
        public bool UpdaterWasPerformed { get; set; }

        [DataMember(Name = "updateSystem")]
        public string UpdateSystem { get; set; }
    }
}
