using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.Talnedor.Product.MigrateMlfbsWizard.Helper;
using Xunit;

namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.Tests
{
    /// <summary>
    /// The wizard's model with the migration service the program registers (035's MigrationXmlService
    /// over the mapping of the data folder). The wizard's page, which reads the numbers from a sheet
    /// and writes the new ones beside them, waits for the text service (035's LocaleTextService: its
    /// module base reads its name) and the product service (035's XmlProductService: the article
    /// texts of the new numbers), and shows the waiting popup, a WPF window, at each step.
    /// </summary>
    public class MigrationTests
    {
        private readonly MigrateMlfbsWizardModel _model;

        public MigrationTests()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(MigrationTests).Assembly;
            }
            _model = new MigrateMlfbsWizardModel(null, null, null, null, null, null, null, null, new MigrationXmlService(), null, null);
        }

        private IList<KeyValuePair<string, MigrationTargetInfo>> Migrate(params string[] oldNumbers)
        {
            IList<KeyValuePair<string, MigrationTargetInfo>> result = null;
            using (var done = new ManualResetEventSlim())
            {
                _model.MigrationService.GetMappingsForMultibleMlfb(oldNumbers, r => { result = r; done.Set(); });
                Assert.True(done.Wait(10000));
            }
            return result;
        }

        private static string NewNumber(MigrationTargetInfo info) => info?.MigrationAlternatives.First().Value.First();

        [Fact]
        public void AListOfOldOrderNumbers_IsMigratedToTheNewOnes()
        {
            var progress = new List<string>();
            _model.MigrationService.ItemsMigratedChanged += (count, total) => progress.Add(count + "/" + total);

            var result = Migrate("6ES7314-1AG14-0AB0", "6ES7321-1BH02-0AA0");

            Assert.Equal(new[] { "6ES7314-1AG14-0AB0", "6ES7321-1BH02-0AA0" }, result.Select(r => r.Key));
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0", "6ES7521-1BH00-0AB0" }, result.Select(r => NewNumber(r.Value)));
            Assert.All(result, r => Assert.True(r.Value.MigrationTargetAvailable));
            Assert.Equal(new[] { "1/2", "2/2" }, progress);
        }

        [Fact]
        public void NumbersWithoutHyphensAreFound_OthersGiveNoNewNumber_EachInItsPlace()
        {
            var result = Migrate("6ES73141AG140AB0", "6ES7390-1AB60-0AA0", "6ES7312-1AE14-0AB0", "AB", "6ES7314-1AG14-0AB0");

            Assert.Equal(new[] { "6ES73141AG140AB0", "6ES7390-1AB60-0AA0", "6ES7312-1AE14-0AB0", "AB", "6ES7314-1AG14-0AB0" }, result.Select(r => r.Key));
            // The rail has only an information and no successor; an unknown and an invalid number have nothing.
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0", null, null, null, "6ES7511-1AK02-0AB0" }, result.Select(r => NewNumber(r.Value)));
        }
    }
}
