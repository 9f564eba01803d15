/*
 * Reads the data folder's other files through the shared product service: the WLAN country list
 * from CSV and the device migration mappings. It also checks what comes back for unknown order
 * numbers, device types, keys and cultures. The last two tests write a small device type file to
 * the temp folder. They read its DeviceProperties context with `XmlService` to check how link
 * settings and nested groups become property grid items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The other files of the data folder: a CSV resource (the WLAN country list) and the
    /// migration mapping, read through the product service; and what the catalogue gives for
    /// names and files it does not hold. The rows of one channel are matched through the invariant
    /// culture converter, which needs the locale component, not written yet.
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void CountryListCsv_GivesCountriesStandardsChannelsAndFrequencies()
        {
            var products = Catalogue.Products;
            Assert.Equal(new[] { "Germany", "France" }, products.GetCountryList());
            Assert.Equal(new[] { "802.11g", "802.11a", "802.11ng", "802.11na" }, products.GetIeeeStandardList("Germany"));
            Assert.Equal(new[] { 1, 6 }, products.GetChannelList("Germany", "802.11g"));
            // A file name the resource service cannot find gives null as its path, not an
            // exception.
            Assert.Null(new CsvResourceService().GetPathOfFile("IndustrialCommunication", "countrylist_Missing"));
        }

        [Fact]
        public void MigrationMapping_GivesTheTargetOfAModule_AndTheInformationOfTheRail()
        {
            var products = Catalogue.Products;
            // An S7-300 CPU maps to one S7-1500 CPU as its target, while the rail maps to no
            // target but has an information text id.
            var cpu = products.GetDeviceMigrationMappingForMlfb("S7_300", "S7_1500", "6ES7314-1AG14-0AB0");
            Assert.True(cpu.MigrationTargetAvailable);
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0" }, cpu.MigrationTargetMlfbs);
            var rail = products.GetDeviceMigrationMappingForMlfb("S7_300", "S7_1500", "6ES7390-1AB60-0AA0");
            Assert.Empty(rail.MigrationTargetMlfbs);
            Assert.Equal("Migration.Rack.NewRail", rail.MigrationInformation);
            // An order number without an entry in the mapping gives null, and so does a module
            // without a 25 mm mapping.
            Assert.Null(products.GetDeviceMigrationMappingForMlfb("S7_300", "S7_1500", "6ES7312-1AE14-0AB0"));
            Assert.Null(products.GetStandardTo25MmMigrationMappingForMlfb("6ES7521-1BH00-0AB0"));
        }

        [Fact]
        public void UnknownArticleOrDeviceType_AndAMissingTextFile()
        {
            var products = Catalogue.Products;
            // An unknown order number gives false, null, a null value or an empty list, while an
            // unknown device type and an unknown property key on a known article both throw.
            Assert.False(products.IdIsArticle("6ES7999-9ZZ99-9ZZ9"));
            Assert.Null(products.GetArticleType("6ES7999-9ZZ99-9ZZ9"));
            Assert.True(products.GetArticlePropertyValue("6ES7999-9ZZ99-9ZZ9", "Width").IsNull);
            Assert.Empty(products.GetDeviceTypesForArticle("6ES7999-9ZZ99-9ZZ9", EditionsFilterMode.None));
            Assert.Throws<Product.XmlProductServiceException>(() => products.GetDeviceFamily("S7_9999"));
            Assert.Throws<XmlDatabaseServiceException>(() => products.GetArticlePropertyValue("6ES7511-1AK02-0AB0", "NoSuchKey"));

            var french = new CultureInfo("fr");
            // Building a database for French and reading an application text from it throws.
            Assert.ThrowsAny<System.Exception>(() => Catalogue.CreateDatabase(french).GetApplicationText("Catalog.Title", french));
        }

        /// <summary>
        /// The settings of a device type file's DeviceProperties context, read as the product
        /// service reads them for a device type.
        /// </summary>
        private static IList<PropertyGridItem> ReadDeviceProperties(string groups)
        {
            // A temp file holding the given groups inside a DeviceProperties context of an S7-300
            // device type.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            System.IO.File.WriteAllText(file, "<DeviceType Type=\"S7_300\"><Context Type=\"DeviceProperties\">" + groups + "</Context></DeviceType>");
            var products = Catalogue.Products;
            // The device family is taken from the catalogue, so the device type matches the one
            // the product service would build.
            return XmlService.DeserializeModulePropertiesData(file, new DeviceType("S7_300", products.GetDeviceFamily("S7_300")), "DeviceProperties");
        }

        [Fact]
        public void DeviceProperties_EachLinkSettingShowsOnlyItsOwnLinks()
        {
            // Two link categories side by side, each with one hyperlink of its own.
            var items = ReadDeviceProperties(
                "<Group SelectionTypeId=\"S7_300.Help\">" +
                "<Category SelectionTypeId=\"Manual\" Description=\"Manual.Description\" CategoryType=\"TextWithHyperLink\" DefaultValue=\"\" Enabled=\"true\"><Hyperlink Index=\"1\" UriTextId=\"Manual.Text\" UriId=\"Manual.Uri\" /></Category>" +
                "<Category SelectionTypeId=\"Support\" Description=\"Support.Description\" CategoryType=\"TextWithHyperLink\" DefaultValue=\"\" Enabled=\"true\"><Hyperlink Index=\"1\" UriTextId=\"Support.Text\" UriId=\"Support.Uri\" /></Category>" +
                "</Group>");

            // Each item holds only the link text id of its own category; none of them is carried
            // over from the category before.
            Assert.Equal(new[] { "Manual.Text" }, ((PropertyGridTextWithHyperLinkItem)items[0]).HyperLinks.Select(link => link.Item1));
            Assert.Equal(new[] { "Support.Text" }, ((PropertyGridTextWithHyperLinkItem)items[1]).HyperLinks.Select(link => link.Item1));
        }

        [Fact]
        public void DeviceProperties_ASettingOfAnInnerGroupIsReadOnceAndTakesNothingFromTheOneBefore()
        {
            // An inner group follows a setting of the outer group. Only the outer category sets
            // `Enabled`.
            var items = ReadDeviceProperties(
                "<Group SelectionTypeId=\"S7_300.General\">" +
                "<Category SelectionTypeId=\"Racks\" Description=\"Racks.Description\" CategoryType=\"NumericUpDown\" DefaultValue=\"1\" Min=\"1\" Max=\"4\" Enabled=\"true\" />" +
                "<Group SelectionTypeId=\"S7_300.General.Display\">" +
                "<Category SelectionTypeId=\"Language\" Description=\"Language.Description\" CategoryType=\"ComboBox\" DefaultValue=\"en\"><Element SelectionTypeId=\"en\" Value=\"en\" /></Category>" +
                "</Group>" +
                "</Group>");

            // The settings come out flat and in document order, and the inner group's setting
            // appears once.
            Assert.Equal(new[] { "Racks", "Language" }, items.Select(item => item.SettingName));
            // The topic of a setting is the id of its innermost group.
            Assert.Equal("S7_300.General.Display", items[1].Topic);
            // The `Language` category has no `Enabled` attribute, and the "true" of `Racks` is not
            // carried over to it.
            Assert.False(items[1].Enabled);
        }
    }
}
