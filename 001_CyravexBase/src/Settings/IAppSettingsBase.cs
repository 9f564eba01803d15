/*
 * Contract for application settings with change events and a recent-files history. Callers change
 * properties and then call Save. PropertyChanged, RecentFilesChanged and SettingsSaving let
 * listeners follow those changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using Cyravex.IO;


namespace Cyravex.Base.Settings
{
    public interface IAppSettingsBase
    {
        string AppVersion { get; }

        string DeviceId { get; set; }

        string Language { get; set; }

        string OrderListGrouping { get; set; }

        string OrderListSortDirection { get; set; }

        string OrderListSorting { get; set; }

        bool PrivacyPolicyDeclined { get; set; }

        IEnumerable<string> RecentFiles { get; }

        void AddRecentFile(string file);

        void AddRecentProject(FileInfo fileInfo);

        /// <summary>
        /// Obsolete in favour of GetRecentProjects, which takes the same extension argument but
        /// yields FileInfo objects instead of plain strings.
        /// </summary>
        [System.Obsolete("Alternativ GetRecentProjects() verwenden.")]
        IEnumerable<string> GetRecentFiles(string fileExtension);

        IEnumerable<FileInfo> GetRecentProjects(string fileExtension);

        void Save();

        event PropertyChangedEventHandler PropertyChanged;

        event NotifyCollectionChangedEventHandler RecentFilesChanged;

        event SettingsSavingEventHandler SettingsSaving;
    }
}
