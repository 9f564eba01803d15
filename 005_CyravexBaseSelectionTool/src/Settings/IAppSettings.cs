using Cyravex.Person;
using Cyravex.Base.Settings;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Cyravex.IO;

namespace Cyravex.Base.SelectionTool.Settings
{
    /// <summary>
    /// The interface for applications settings in SGA
    /// </summary>
    public interface IAppSettings : IAppSettingsBase
    {
        /// <summary>
        /// Defines the current active edition
        /// </summary>
        string ActualEdition { get; set; }

        /// <summary>
        /// window title of sga	
        /// </summary>
        string ApplicationTitle { get; }

        /// <summary>
        /// automatic updates
        /// </summary>
        bool AutoUpdate { get; set; }

        /// <summary>
        /// time of the copyright	
        /// </summary>
        DateTime CopyrightDate { get; }

        /// <summary>
        /// username for cloud access
        /// </summary>
        string CredentialsUser { get; set; }

        /// <summary>
        /// password for cloud access
        /// </summary>
        string CredentialsWord { get; set; }

        /// <summary>
        /// Default editor user.
        /// </summary>
        string DefaultEditorUser { get; set; }

        /// <summary>
        /// default file location for saving SGA files
        /// </summary>
        string DefaultSaveLocation { get; set; }

        /// <summary>
        /// enumeration of all defined settings for each edition.
        /// </summary>
        IEnumerable<string> EditionSettings { get; }

        /// <summary>
        /// language for the documentation in the preview resp. on the portal GUI.
        /// </summary>
        string LanguagePreview { get; set; }

        /// <summary>
        /// The network configurator that was used last, kept between sessions.
        /// </summary>
        string LastUsedNetworkConfigurator { get; set; }

        /// <summary>
        /// last used app-module of sga
        /// </summary>
        string LastView { get; set; }

        /// <summary>
        /// license file considered
        /// </summary>
        bool LicenseConsidered { get; set; }

        /// <summary>
        /// portal is open an the navigation should be closed
        /// </summary>
        bool PortalAppNavigationClosed { get; set; }

        /// <summary>
        /// default price source
        /// </summary>
        string PriceSource { get; set; }

        /// <summary>
        /// the last file path of a print operation.
        /// </summary>
        string PrintSaveFilePath { get; set; }

        /// <summary>
        /// recent files of sga e.g. local solutions or cloud projects
        /// </summary>
        IEnumerable<FileInfo> RecentProjects { get; }

        /// <summary>
        /// save user and password on disk
        /// </summary>
        bool SaveCredentials { get; set; }

        /// <summary>
        /// selected project application in sga (default shows the preview)
        /// </summary>
        string SelectedProjectView { get; set; }

        /// <summary>
        /// Whether rulers for device dimensions are shown.
        /// </summary>
        bool ShowDeviceDimensionRulers { get; set; }

        /// <summary>
        /// Whether information on pre-accessories is shown.
        /// </summary>
        bool ShowPreAccessoriesInfo { get; set; }

        /// <summary>
        /// if true it shows the dialog to log into a project
        /// </summary>
        bool ShowProjectNotice { get; set; }

        /// <summary>
        /// start parameter
        /// </summary>
        string[] StartParameter { get; set; }

        /// <summary>
        /// the selected default start application.
        /// </summary>
        string StartView { get; set; }

        /// <summary>
        /// adds a contact (directory entry) to the contacts in the settings
        /// </summary>
        void AddContact(params Person.Person[] contacts);

        /// <summary>
        /// adds a setting to the edition settings
        /// </summary>
        void AddEditionSetting(string value);

        /// <summary>
        /// acts only on solution dependent settings - they are saved as envelope in the solution file format...
        /// </summary>
        XDocument ExportSettings();

        /// <summary>
        /// returns all contacts from the settings object
        /// </summary>
        IEnumerable<Person.Person> GetContacts();

        /// <summary>
        /// import solution depending settings from the envelope of the solution file format
        /// </summary>
        void ImportSettings(XDocument settingsContent);

        /// <summary>
        /// removes personinfo from the list of contacts in the settings object
        /// </summary>
        void RemoveContact(params Person.Person[] contacts);

        /// <summary>
        /// removes a setting from the edition settings
        /// </summary>	
        void RemoveEditionSetting(string value);

        /// <summary>
        /// set everything to default
        /// </summary>
        void ResetDefaultSettings();
    }
}
