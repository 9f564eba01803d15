using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Cyravex.Base.VersionCompare;
using Cyravex.Logging;
using Cyravex.SelectionTool.ProductSystem.XML;
using Xunit;

namespace Cyravex.Base.Tests
{
    public class VersionCompareTests : IDisposable
    {
        private const string Xml =
            "<Compare>" +
            "<Version id='V.Basic'><Feature id='F.Print' /><Feature id='F.Share' advancedInformationId='F.Share.Limit' /><Feature /></Version>" +
            "<Version id='V.Pro'><Feature id='F.Print' /><Feature id='F.Cloud' /></Version>" +
            "<Version><Feature id='F.Lost' /></Version>" +
            "</Compare>";

        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private Logger _logger;

        public void Dispose()
        {
            _logger?.Dispose();
            // The logger joins its folders with backslashes, which name a single file on Linux.
            var logFile = _logFolder + @"\Logging\LogFile.log";
            if (File.Exists(logFile))
            {
                File.Delete(logFile);
            }
            foreach (var folder in new[] { _logFolder, _logFolder + @"\Logging" }.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }

        private AppVersionCompareService Service(string xml)
        {
            Env.Init();
            _logger = new Logger(null, _logFolder, "1");
            var service = new AppVersionCompareService(Env.TextComponent(), Env.XmlResources("Other", "TstVersionCompare.xml", xml), _logger);
            // The xml is read on a worker task.
            for (var i = 0; i < 200 && !service.GetCompare().Any() && !_logger.Logs.Any(log => log.LogType == "Error"); i++)
            {
                Thread.Sleep(10);
            }
            return service;
        }

        [Fact]
        public void TwoFeatureLists_GiveOneRowPerFeatureAndOneColumnPerVersion()
        {
            Env.Texts["en|V.Basic"] = "Basic";
            Env.Texts["en|V.Pro"] = "Professional";
            Env.Texts["en|F.Share.Limit"] = "3 users";
            var table = Service(Xml).GetCompareAsDataTable();

            Assert.Equal(new[] { "TstCompare.Column.Features", "Basic", "Professional" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            var rows = table.Rows.Cast<DataRow>().ToDictionary(r => (string)r[0], r => new[] { r[1].ToString(), r[2].ToString() });
            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { "OK", "OK" }, rows["F.Print"]);
            Assert.Equal(new[] { "3 users", "" }, rows["F.Share"]);
            Assert.Equal(new[] { "", "OK" }, rows["F.Cloud"]);
        }

        [Fact]
        public void VersionsAndFeaturesWithoutId_AreSkipped_AndNamesFollowTheCulture()
        {
            Env.Texts["de|V.Pro"] = "Profi";
            var service = Service(Xml);
            Assert.Equal(new[] { "F.Print", "F.Share" }, service.GetCompare().First().SupportedFeatures.Select(f => f.Id));
            Assert.Null(service.GetCompare().First().SupportedFeatures.First().AdvancedInformation);

            Env.Locale.CurrentCulture = new System.Globalization.CultureInfo("de");
            Assert.Equal(new[] { "V.Basic", "Profi" }, service.GetVersions());
        }

        [Fact]
        public void UnreadableXml_IsLoggedAndGivesAnEmptyTable_AndMissingXmlThrows()
        {
            var service = Service("<Compare><Version");
            Assert.Contains(_logger.Logs, log => log.LogType == "Error");
            Assert.Equal(0, service.GetCompareAsDataTable().Columns.Count);

            Assert.Throws<XmlResourceServiceException>(() => new AppVersionCompareService(Env.TextComponent(), Env.XmlResources("Other", "TstVersionCompare.xml", null), _logger));
        }
    }
}
