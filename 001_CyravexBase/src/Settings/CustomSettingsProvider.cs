/*
 * Stores user settings as an XML file under the local application data folder, inside a subfolder
 * per company and application name in which spaces become underscores. The path is built on first
 * use and cached. Loading creates an empty configuration file when none exists, and saving creates
 * the folder first if it is missing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Cyravex.Reflection;

namespace Cyravex.Base.Settings
{
    public class CustomSettingsProvider : CustomSettingsProviderBase
    {
        private const string DefaultCompanyName = "Siemens_AG";
        private string _userConfigPath;

        public override string ApplicationName
        {
            get
            {
                return AssemblyHelper.GetEntryAssembly().GetName().Name;
            }
            set
            {
            }
        }

        private string UserConfigPath
        {
            get
            {
                // The path is computed lazily on first access and then reused for the provider's
                // lifetime.
                return _userConfigPath ?? (_userConfigPath = CreateUserConfigPath());
            }
        }

        private string CreateUserConfigPath()
        {
            AssemblyCompanyAttribute companyAttribute = AssemblyHelper.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), true).OfType<AssemblyCompanyAttribute>().FirstOrDefault();
            string companyName = companyAttribute == null? DefaultCompanyName: companyAttribute.Company;

            return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName.Replace(" ", "_")), GetFolderName().Replace(" ", "_")),
                "user.config");
        }

        protected virtual string GetFolderName()
        {
            if (!String.IsNullOrEmpty(ApplicationName))
            {
                return ApplicationName;
            }

            return "SelectionTool";
        }

        protected override XDocument GetSettingsContainer()
        {
            // Writing an empty configuration through Save first means the following load finds a
            // file with the configuration/userSettings/settings chain that LoadSettingsElement
            // requires.
            if (!File.Exists(UserConfigPath))
            {
                CreateEmptyConfig();
            }

            return XDocument.Load(UserConfigPath);
        }

        protected override void Save(XDocument document)
        {
            string directoryName = Path.GetDirectoryName(UserConfigPath);

            if (directoryName == null)
            {
                return;
            }

            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            document.Save(UserConfigPath);
        }
    }
}
