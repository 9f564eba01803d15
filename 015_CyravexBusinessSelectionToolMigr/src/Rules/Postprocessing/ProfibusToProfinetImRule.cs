/*
 * Defines a post-processing migration rule that swaps the Profibus interface module (IM) of a
 * migrated ET 200 device for the Profinet articles listed in the migration mapping. When runs only
 * after all devices are migrated and the Profibus-to-Profinet option is on, and only if the source
 * holds an ET200_S or ET200_M device. It then records the candidates whose source IM has an
 * available target and whose migrated graph has no Profinet IM yet. Then reads that list back from
 * the when results and, per candidate, removes the current IM and plugs the replacement articles
 * in mapping order.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

using Article = Cyravex.Business.SelectionTool.Model.Article;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    /// <summary>
    /// Since profinet is newer than profibus, the target is - at this point - definitivley one ET 200x of type sp. 
    /// This rule looks for profibus ims, that can be replaced by profinet ims and searches for the corresponding replacements.
    /// </summary>
    public class ProfibusToProfinetImRule : BaseCreateMigrationRule
    {
        /// <summary>
        /// Creates and inserts the replacement articles in the given order, passing the last
        /// inserted module along so that later accessories attach to it. If one MLFB yields no
        /// article, the rest of the list is skipped, but articles already inserted stay in the
        /// graph.
        /// </summary>
        private void AddReplacementArticles(ISolutionGraph migratedSolutionGraph, Device migratedDevice, IEnumerable<string> mlfbs, Rack rack)
        {
            Module currentModule = null;
            foreach (string mlfb in mlfbs)
            {
                Article replacementArticle = ArticleMigrationHelper.CreateNewArticle(ProductService, mlfb);
                if (null == replacementArticle)
                    return;

                currentModule = InsertReplacementArticleInDevice(migratedSolutionGraph, migratedDevice, rack, replacementArticle, currentModule, mlfb);
            }
        }

        /// <summary>
        /// True only when the mapping gives a non-null target info that is flagged as available.
        /// </summary>
        private bool CanMigrateImToProfinet(Cyravex.Business.Model.IArticle sourceIm)
        {
            MigrationTargetInfo targetInfo = MigrationMappingHelper.GetProfibusImMigrationTargetMlfbOrError(ProductService, sourceIm.Mlfb);

            return null != targetInfo && targetInfo.MigrationTargetAvailable;
        }

        /// <summary>
        /// Fills the when results with the candidates to convert. The list is added even when it is
        /// empty, so When still returns true and Then runs over no candidates.
        /// </summary>
        private void CheckForReplacableImsChoice()
        {
            var facts = FactLocator.Resolve<MigratedSolutionGraphFact>(this).FirstOrDefault();
            if (null == facts)
                return;

            var migrationCandidates = new List<MigrationCandidate>();
            foreach (var candidate in facts.MigrationCandidates)
            {
                Article sourceIm = GetImForCandidate(candidate);
                if (null == sourceIm)
                    continue;

                // test that a replacement exists and that the im isn't already profinet
                if (!CanMigrateImToProfinet(sourceIm))
                    continue;

                // The IM is looked up in the migrated graph here, not in the source, so a
                // candidate whose migration already produced a Profinet IM is left alone.
                if (HasProfinetIm(candidate.SolutionGraph))
                    continue;

                Logger.Info($"Attempting to replace Profibus IM {sourceIm} for {candidate.Source}", this);
                migrationCandidates.Add(candidate);
            }
            WhenResults.Add(new RuleConstraint(migrationCandidates, this));
        }

        /// <summary>
        /// The IM is the first article in the source device's racks that belongs to the
        /// "Interfacemodule" article group; if there are several, only the first counts.
        /// </summary>
        private Article GetImForCandidate(MigrationCandidate migrationCandidate)
        {
            return SourceSolutionGraph.GetArticlesPluggedInRacks(migrationCandidate.Source as Device).FirstOrDefault(
                art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Interfacemodule"));
        }

        /// <summary>
        /// Looks only at the first device of the first project in the graph, and only at its first
        /// interface module, which must belong to the "Profinet" group.
        /// </summary>
        private bool HasProfinetIm(ISolutionGraph solutionGraph)
        {
            Device migratedDevice = solutionGraph.GetDevices(solutionGraph.GetProjects(solutionGraph.GetSolution()).First()).FirstOrDefault();
            Article interfaceModule = solutionGraph.GetArticlesPluggedInRacks(migratedDevice).FirstOrDefault(
                art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Interfacemodule"));

            return null != interfaceModule && ProductService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "Profinet");
        }

        private static void InsertReplacementAccessory(ISolutionGraph migratedSolutionGraph, Article article, Module currentModule)
        {
            ArticleHelper.AddAccessory(migratedSolutionGraph, (Article)currentModule, article as Accessory);
        }

        /// <summary>
        /// An article that is a Module becomes the current module before dispatch. An accessory is
        /// attached to the module before it, or plugged as a module if no module has come yet. For
        /// example, with the list module A, accessory B, accessory C, both B and C are attached to
        /// A.
        /// </summary>
        private Module InsertReplacementArticleInDevice(ISolutionGraph migratedSolutionGraph, Device migratedDevice, Rack rack,
            Article article, Module currentModule, string mlfb)
        {
            if (article is Module)
            {
                currentModule = article as Module;
            }

            if (article is Accessory && null != currentModule)
            {
                InsertReplacementAccessory(migratedSolutionGraph, article, currentModule);
            }
            else
            {
                InsertReplacementModule(migratedSolutionGraph, migratedDevice, rack, article, currentModule, mlfb);
            }

            return currentModule;
        }

        private void InsertReplacementModule(ISolutionGraph migratedSolutionGraph, Device migratedDevice, Rack rack, Article article, Module currentModule, string mlfb)
        {
            // The returned slot is where the base unit below is added.
            Slot s = Et200MigrationHelper.PlugArticleEt200(ProductService, migratedSolutionGraph, rack, article, migratedDevice, Logger, MigrationInfoManager);

            // A base unit is added only for ET200_SP devices and never for the interface module
            // itself.
            if (migratedDevice.DeviceTypeId != "ET200_SP" || ProductService.IsMemberOfArticleGroup(mlfb, "Interfacemodule"))
                return;

            var articleGroups = ProductService.GetArticleGroupNames(mlfb).ToList();

            ArticleMigrationHelper.AddBaseUnit(migratedDevice, currentModule, s, articleGroups, ProductService, migratedSolutionGraph, CurrentCultureInfo, false);
        }

        private void ReplaceImInAllSolutionGraphs()
        {
            // Reads back the candidate list that CheckForReplacableImsChoice stored during When.
            var result = GetWhenResultObjects<List<MigrationCandidate>>().FirstOrDefault();
            if (null == result)
                return;

            foreach (var migrationCandidate in result)
            {
                Article sourceIm = GetImForCandidate(migrationCandidate);
                if (null == sourceIm)
                    continue;

                // The target info is looked up again because When kept only the candidates, not
                // their targets.
                var targetInfo = MigrationMappingHelper.GetProfibusImMigrationTargetMlfbOrError(ProductService, sourceIm.Mlfb);
                if (null == targetInfo)
                    return;

                Device migratedDevice = migrationCandidate.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (null == migratedDevice)
                {
                    throw new MigrationException("No migrated device?");
                }

                // Set for each candidate and cleared after the loop.
                MigrationInfoManager.CurrentMigrationTarget = migratedDevice;
                ReplaceImInDevice(migrationCandidate.SolutionGraph, migratedDevice, targetInfo.MigrationTargetMlfbs);
            }
            MigrationInfoManager.CurrentMigrationTarget = null;
        }

        /// <summary>
        /// Removes the first interface module of the migrated device, then plugs the replacements
        /// into the device's first rack.
        /// </summary>
        private void ReplaceImInDevice(ISolutionGraph migratedSolutionGraph, Device migratedDevice, IEnumerable<string> replacementMlfbs)
        {
            // remove old profibus im 
            Article currentIm = migratedSolutionGraph.GetArticlesPluggedInRacks(migratedDevice).FirstOrDefault(
                art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Interfacemodule"));

            if (null != currentIm)
            {
                Slot s = migratedSolutionGraph.GetSlot(currentIm);
                // If the old IM has no slot, nothing is removed or added for this device.
                if (null == s)
                {
                    Logger.Warning("No slot found for module " + currentIm.Mlfb, this);
                    return;
                }
                migratedSolutionGraph.Remove(currentIm);
            }

            Rack rack = DeviceHelper.GetRacks(migratedSolutionGraph, migratedDevice, false).FirstOrDefault();

            AddReplacementArticles(migratedSolutionGraph, migratedDevice, replacementMlfbs, rack);
            Logger.Info("ET 200x - Profibus IM replaced with Profinet IM " + replacementMlfbs, this);
            MigrationInfoManager.AddInfo(migratedDevice, "Migration.ProfibusIMReplacedWithProfinetIM", null, null);
        }

        #region Properties & Methods

        public override void Then()
        {
            base.Then();

            // First() throws if no MigrationSourceFact has been inserted, before the null check is
            // reached.
            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            if (null == sourceFact)
            {
                throw new MigrationException("No MigrationSourceFact");
            }

            ReplaceImInAllSolutionGraphs();
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            // check after computation, so no device exists with mlfbs already removed
            if (!FactLocator.Exists<AllDevicesMigratedFact>(this))
                return false;

            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            if (null == sourceFact)
            {
                throw new MigrationException("No MigrationSourceFact");
            }

            var migrateToProfinetFact = FactLocator.Resolve<ProfibusToProfinetFact>(this).First();
            if (!migrateToProfinetFact.MigrateProfibusToProfinet)
                return false;

            // The Profinet option alone is not enough. A replacement is searched for only if at
            // least one source device is an ET200_S or ET200_M.
            if (sourceFact.Devices.Any(device => device.DeviceTypeId == "ET200_S"
                                                 || device.DeviceTypeId == "ET200_M"))
            {
                // et200x are only migratable to et200sp in profinet -> this rule is only needed then
                CheckForReplacableImsChoice();
            }

            // Inserted whenever the early checks pass, whether or not any candidate was found.
            FactLocator.Insert(new RulePassedFact<ProfibusToProfinetImRule>(), this);
            return WhenResults.Any();
        }

        #endregion
    }
}
