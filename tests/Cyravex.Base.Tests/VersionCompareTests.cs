/*
 * Tests the version comparison read from the data folder: one table row per feature, one column
 * per version, and version names that follow the current culture.
 */
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.VersionCompare;
using Cyravex.Logging;
using Xunit;

namespace Cyravex.Base.Tests
{
    public class VersionCompareTests
    {
        [Fact]
        public void TheDataFoldersComparison_GivesOneRowPerFeatureAndOneColumnPerVersion_InTheCurrentCulture()
        {
            var service = new AppVersionCompareService(Env.TextComponent(), Env.Locator.GetInstance<IXmlResourceService>(), Env.Locator.GetInstance<ILogger>());
            // The xml is read on a worker task.
            for (var i = 0; i < 200 && !service.GetCompare().Any(); i++)
            {
                Thread.Sleep(10);
            }
            // By this point either the worker has filled the comparison or 200 waits of 10 ms,
            // about two seconds, have passed.
            var table = service.GetCompareAsDataTable();

            Assert.Equal(new[] { "Features", "Desktop version", "Cloud version" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Each row holds the feature text followed by its value for each version, joined here
            // with bars.
            Assert.Equal(new[] { "Configure devices|OK|OK", "Share projects|By file|OK" }, table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));

            Env.Locale.CurrentCulture = new CultureInfo("de");
            Assert.Equal(new[] { "Desktop-Version", "Cloud-Version" }, service.GetVersions());
        }
    }
}
