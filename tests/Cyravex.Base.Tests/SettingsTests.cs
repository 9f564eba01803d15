/*
 * Tests for the custom settings provider. Values written by one provider are read back by a new
 * one, and Reset brings back the defaults. A setting without a value is still returned, and a file
 * missing the settings elements is rejected. Read always builds a fresh provider, so whatever it
 * returns must have come from the saved file.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using Cyravex.Base.Settings;
using Cyravex.Reflection;
using Xunit;

namespace Cyravex.Base.Tests
{
    /// <summary>
    /// The provider stores under local app data, company Siemens_AG (the test assembly names none)
    /// and the folder of the test assembly; each test starts and ends without that folder.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly string _folder;
        private readonly SettingsContext _context = new SettingsContext();

        public SettingsTests()
        {
            Env.Init();
            _folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Siemens_AG", "Cyravex.Base.Tests");
            // Calling Dispose here also clears anything left behind by an earlier run that stopped
            // early.
            Dispose();
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
            var company = Path.GetDirectoryName(_folder);
            // The parent folder is removed only when it is empty, so other folders stored beside
            // it survive.
            if (Directory.Exists(company) && !Directory.EnumerateFileSystemEntries(company).Any())
            {
                Directory.Delete(company);
            }
        }

        private static SettingsPropertyCollection Properties()
        {
            // The two properties cover both serialisation modes: a string with the default "en",
            // and a string collection stored as XML.
            return new SettingsPropertyCollection
            {
                new SettingsProperty("Language") { PropertyType = typeof(string), SerializeAs = SettingsSerializeAs.String, DefaultValue = "en" },
                new SettingsProperty("RecentFiles") { PropertyType = typeof(StringCollection), SerializeAs = SettingsSerializeAs.Xml }
            };
        }

        private SettingsPropertyValueCollection Read()
        {
            return new CustomSettingsProvider().GetPropertyValues(_context, Properties());
        }

        [Fact]
        public void SavedSettings_AreReadBackByANewProvider()
        {
            var provider = new CustomSettingsProvider();
            var values = provider.GetPropertyValues(_context, Properties());
            values["Language"].PropertyValue = "de";
            values["RecentFiles"].PropertyValue = new StringCollection { @"C:\a.tia", @"C:\b.tia" };
            // The values are saved here, and the read below uses a new provider instance, so they
            // can only come from the file.
            provider.SetPropertyValues(_context, values);

            var read = Read();
            Assert.Equal("de", read["Language"].PropertyValue);
            Assert.Equal(new[] { @"C:\a.tia", @"C:\b.tia" }, ((StringCollection)read["RecentFiles"].PropertyValue).Cast<string>());
            Assert.True(File.Exists(Path.Combine(_folder, "user.config")));
        }

        [Fact]
        public void Reset_EmptiesTheFile_AndUpgradeRereadsIt()
        {
            var provider = new CustomSettingsProvider();
            var values = provider.GetPropertyValues(_context, Properties());
            Assert.Equal("en", values["Language"].PropertyValue);
            values["Language"].PropertyValue = "fr";
            provider.SetPropertyValues(_context, values);

            // After Reset, both this provider and a fresh one return the default "en", so the
            // stored "fr" is gone from the file as well.
            provider.Reset(_context);
            Assert.Equal("en", provider.GetPropertyValues(_context, Properties())["Language"].PropertyValue);
            Assert.Equal("en", Read()["Language"].PropertyValue);
            // Upgrade rereads the file, which after the reset still yields the default.
            provider.Upgrade(_context, Properties());
            Assert.Equal("en", provider.GetPropertyValues(_context, Properties())["Language"].PropertyValue);
        }

        [Fact]
        public void AnXmlSettingWithoutValue_IsStillReturned()
        {
            Directory.CreateDirectory(_folder);
            // This setting element has no value child. The provider still returns RecentFiles, and
            // Language comes back with its default.
            File.WriteAllText(Path.Combine(_folder, "user.config"),
                "<configuration><userSettings><settings><setting name=\"RecentFiles\" serializeAs=\"Xml\" /></settings></userSettings></configuration>");

            var read = Read();

            Assert.Equal(new[] { "Language", "RecentFiles" }, read.Cast<SettingsPropertyValue>().Select(value => value.Name).OrderBy(name => name));
        }

        [Fact]
        public void AFileWithoutTheSettingsChain_IsAFormatError()
        {
            Directory.CreateDirectory(_folder);
            // A userSettings element without a settings element breaks the expected chain, so
            // reading throws FormatException instead of returning defaults.
            File.WriteAllText(Path.Combine(_folder, "user.config"), "<configuration><userSettings /></configuration>");

            Assert.Throws<FormatException>(() => Read());
        }
    }
}
