/*
 * Finds migrated S7-1500 solution graphs where neither the CPU nor any other module plugged in the
 * device's racks has a Profibus network interface, and plugs a Profibus-capable communication
 * module into each of them. When() goes ahead only if the base checks pass, the
 * Profibus-to-Profinet option is off and all devices are migrated. It then gathers the affected
 * graphs into one list, stored as a single RuleConstraint in WhenResults. Then() reads that list
 * back, creates a module from the first matching S7-1500 communication article for each graph,
 * plugs it into the device's first rack and inserts the RulePassedFact. While infos are written,
 * MigrationInfoManager.CurrentMigrationTarget points at the device, and it is reset to null
 * afterwards.
 */
namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    #region Usings ---------------------------------------------------------------------------

    using System.Collections.Generic;
    using System.Linq;
    using Devices;
    using Facts;
    using Helper;
    using Model;
    using Rule;
    using Rule.Fact;
    using SelectionTool.Model;
    using SelectionTool.Model.Network;

    #endregion

    /// <summary>
    /// A rule checking for a migrated device which does not offer a profibus interface but a profibus interface was available when creating them.
    /// If so, a Profibus-CM will be added later on.
    /// </summary>
    public class CpuWithoutProfibusRule : BaseCreateMigrationRule
    {
        private void AddCmToDevices(IEnumerable<ISolutionGraph> devicesRequiringProfibusCm)
        {
            // Lists all S7-1500 articles, and the filter below keeps communication modules outside
            // the Siplus group that support Profibus; because Where is deferred, Any() and First()
            // each run these ProductService checks again.
            var articles = ProductService.GetArticlesForDeviceType(DeviceTypeIds.S7_1500, false, EditionsFilterMode.ShowAll, false);
            var communicationProcessors = articles.Where(mlfb => ProductService.IsMemberOfArticleGroup(mlfb, ArticleGroupIds.CommunicationModule)
                && !ProductService.IsMemberOfArticleGroup(mlfb, ArticleGroupIds.Siplus)
                 && MigratedNetworkHelper.ArticleSupportsProfibus(ProductService, mlfb));

            // With no suitable article the method returns before touching any graph, yet Then
            // still inserts the RulePassedFact afterwards.
            if (!communicationProcessors.Any())
            {
                Logger.Warning("No Controller-1500 CM with Profibus support found!", this);
                return;
            }

            foreach (var solutionGraph in devicesRequiringProfibusCm)
            {
                // A graph without a Device is skipped, so nothing is plugged and no info is
                // recorded for it.
                var device = solutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (device == null)
                {
                    continue;
                }

                // Infos raised while plugging are attributed to this device; the target is reset
                // to null once the info below is added.
                MigrationInfoManager.CurrentMigrationTarget = device;
                // Every flagged device gets the same article, the first in the filtered sequence.
                var cm = SolutionFactory.CreateModule(communicationProcessors.First());
                cm.IsOrder = device.IsOrder;

                // Only the first rack of the device is used; if none is found, null is what
                // PlugArticle receives.
                var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
                S71500MigrationHelper.PlugArticle(ProductService, solutionGraph, rack, cm, device, Logger, MigrationInfoManager);

                Logger.Info("Profibus CM was added to " + device.DeviceTypeId, this);
                MigrationInfoManager.AddInfo(device, "Migration.CmWasAddedForProfibusConnectivity", null, null);
                MigrationInfoManager.CurrentMigrationTarget = null;
            }
        }

        private void CheckForDevicesRequiringProfibusInterface()
        {
            var migratedSolutionGraphFact = FactLocator.Resolve<MigratedSolutionGraphFact>(this).First();
            if (migratedSolutionGraphFact == null)
            {
                throw new MigrationException("No MigratedSolutionGraphFact");
            }

            // Keeps graphs that contain at least one S7-1500 device; the query is deferred and is
            // evaluated again by Any() and by the caller's loop.
            var s7Graphs = from mc in migratedSolutionGraphFact.MigrationCandidates
                           select mc.SolutionGraph
                           into graph
                           where graph.GetIdentifiables<Device>().Any(device => device.DeviceTypeId == DeviceTypeIds.S7_1500)
                           select graph;

            if (s7Graphs.Any())
            {
                CheckSolutionGraphsForCpuWithoutProfibus(s7Graphs);
            }
        }

        private void CheckSolutionGraphsForCpuWithoutProfibus(IEnumerable<ISolutionGraph> targetS71500Graphs)
        {
            List<ISolutionGraph> devicesRequiringProfibusCm = new List<ISolutionGraph>();

            foreach (var solutionGraph in targetS71500Graphs)
            {
                // Only the first Device of each graph is examined, together with the articles
                // plugged in its racks.
                var device = solutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                var modules = solutionGraph.GetArticlesPluggedInRacks(device);

                // The first article in the CPU group is taken as the CPU; a graph without one is
                // never flagged.
                var cpu = modules.FirstOrDefault(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, ArticleGroupIds.Cpu));
                if (cpu == null)
                {
                    continue;
                }

                // A CPU with its own Profibus interface already gives the device Profibus
                // connectivity.
                if (DeviceHasProfibusInterface(solutionGraph, cpu))
                {
                    continue;
                }

                // Any plugged module with a Profibus interface, for example an existing CM, also
                // counts, so no second CM is added.
                if (modules.FirstOrDefault(article =>
                {
                    return DeviceHasProfibusInterface(solutionGraph, article);
                }) != null)
                {
                    continue;
                }

                devicesRequiringProfibusCm.Add(solutionGraph);
            }

            if (devicesRequiringProfibusCm.Any())
            {
                // The whole list becomes one constraint, which Then retrieves with
                // GetWhenResultObjects<List<ISolutionGraph>>; nothing is added when the list is
                // empty, so When returns false.
                WhenResults.Add(new RuleConstraint(devicesRequiringProfibusCm, this));                
            }
        }

        private static bool DeviceHasProfibusInterface(ISolutionGraph graph, Article article)
        {
            // Uses an exact, case-sensitive comparison against "Profibus" on interfaces found in
            // untyped connection mode.
            return graph.GetNetworkInterfaces(article, NetworkHelper.ConnectionMode.Untyped).Any(ni => ni.NetworkType == "Profibus");
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            var resultList = GetWhenResultObjects<List<ISolutionGraph>>().FirstOrDefault();
            if (resultList == null)
            {
                // With no stored list the rule returns without inserting its RulePassedFact.
                return;
            }

            AddCmToDevices(resultList);
            
            // there are no violations or we were successful, so the rule has to be passed
            FactLocator.Insert(new RulePassedFact<CpuWithoutProfibusRule>(), this);
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var migrateProfibusToProfinetFact = FactLocator.Resolve<ProfibusToProfinetFact>(this).First();
            // When Profibus is being migrated to Profinet, no Profibus CM is wanted, so the rule
            // does not fire.
            if (migrateProfibusToProfinetFact.MigrateProfibusToProfinet)
            {
                return false;
            }

            if (!FactLocator.Exists<AllDevicesMigratedFact>(this))
            {
                return false;
            }

            // Fills WhenResults as a side effect, and the return value below reflects that.
            CheckForDevicesRequiringProfibusInterface();

            return WhenResults.Any();
        }
    }
}
