/*
 * For migrations whose source includes an S7_300 or S7_400 device, this rule finds migrated graphs
 * with no CPU article in their racks. Each such device becomes an ET200_MP, and the first
 * non-Siplus ET200_MP interface module is plugged into slot "1" of its first rack. It runs after
 * ReplaceTargetCpuWithUserChoiceRule has passed and all devices are migrated. Then always inserts
 * its pass fact, which PowerSupplyInsufficientRule waits for.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
	public class WithoutCPURule : BaseCreateMigrationRule
	{
        /// <summary>
        /// Name of the rack slot that receives the interface module.
        /// </summary>
        const string InterfaceModuleSlotName = "1";

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!FactLocator.Exists<RulePassedFact<ReplaceTargetCpuWithUserChoiceRule>>(this))
            {
                return false;
            }

            return FactLocator.Exists<AllDevicesMigratedFact>(this);
        }

        public override void Then()
        {
            base.Then();

            // First throws when there is no MigrationSourceFact, so the null check only catches a
            // fact that is itself null.
            MigrationSourceFact sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            if (null == sourceFact)
            {
                throw new MigrationException("No MigrationSourceFact");
            }

            // only check if migration is S7 300/400 -> S7 1500
            if (sourceFact.Devices.Any((device) => device.DeviceTypeId == "S7_300" || device.DeviceTypeId == "S7_400"))
            {
                CheckAllSolutionGraphs();
            }

            FactLocator.Insert(new RulePassedFact<WithoutCPURule>(),this);
        }

        void CheckAllSolutionGraphs()
        {
            var migratedSolutionGraphFact = FactLocator.Resolve<MigratedSolutionGraphFact>(this).FirstOrDefault();
            // A missing graph fact is not an error here; the rule still passes.
            if (null == migratedSolutionGraphFact)
            {
                // no migration solution
                return;
            }

            foreach (var migrationCandidate in migratedSolutionGraphFact.MigrationCandidates)
            {
                var migratedDevice = migrationCandidate.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (null == migratedDevice)
                {
                    throw new MigrationException("No migrated device?");
                }

                // set migration target for info
                MigrationInfoManager.CurrentMigrationTarget = migratedDevice;

                CheckForAndAddCpu(migrationCandidate.SolutionGraph, migratedDevice);
            }

            // remove migration target
            MigrationInfoManager.CurrentMigrationTarget = null;
        }

        /// <summary>
        /// The device type is changed before the slot lookup. If no slot "1" is found, the device
        /// stays an ET200_MP without an interface module, and only a warning is logged.
        /// </summary>
        void CheckForAndAddCpu(ISolutionGraph migratedSolutionGraph, Device migratedDevice)
        {
            if(HasCpu(migratedSolutionGraph))
            {
                return;
            }

            // change device type
            Logger.Info(String.Format("CPU missing for device: Changing type from {0} to ET 200MP",migratedDevice.DeviceTypeId),this);
            migratedDevice.DeviceTypeId = "ET200_MP";

            string interfaceModuleMlfb = GetEt200MpInterfaceModule();

            var newArticle = SolutionFactory.CreateModule(interfaceModuleMlfb);

            var rack = migratedSolutionGraph.GetRacks(migratedDevice).FirstOrDefault();
            // Only a slot named "1" whose edge leads to a Rack qualifies. A null rack is passed on
            // to RackHelper unchanged.
            var slot = RackHelper.GetSlot(migratedSolutionGraph, rack, (item) => ((Edge<INode>)item).Target is Rack && item.Name == InterfaceModuleSlotName);
            if (null == slot)
            {
                // no slot
                Logger.Warning("No slot found for adding IM " + interfaceModuleMlfb,this);
                return;
            }

            SlotHelper.AddArticle(migratedSolutionGraph, slot, newArticle);

            // Network interfaces and ports are set after the article is in the graph, since the
            // helper receives the graph.
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(newArticle, migratedSolutionGraph, ProductService);

            Logger.Info("IM added to ET 200MP - " + interfaceModuleMlfb,this);

            MigrationInfoManager.AddInfo(migratedDevice, "Migration.CpuWasAddedForMissingTargetCpu");
        }

        string GetEt200MpInterfaceModule()
        {
            // Members of the ET200_MP group are filtered to those in "Interfacemodule". A null
            // result aborts the migration.
            var interfaceModules = ProductService.GetArticleGroupMembers("ET200_MP", EditionsFilterMode.None, new []{"Interfacemodule"});
            if(interfaceModules == null)
            {
                throw new MigrationException("No IM available for ET200_MP");
            }
            // remove all siplus modules from groups (jira: CLOUDLTSW-183)
            var articlesWithoutSiplus = interfaceModules.Where(mlfb => !ProductService.IsMemberOfArticleGroup(mlfb, "Siplus"))
                                                        .ToList();

            if (!articlesWithoutSiplus.Any())
            {
                throw new MigrationException("No standard IM available for ET200_MP");
            }

            // warn if there is more than 1 valid IM
            if (articlesWithoutSiplus.Count > 1)
            {
                var warning = String.Format("More than 1 IM found for {0}:\n{1}", "ET200_MP", articlesWithoutSiplus.Aggregate((a, b) => a + ", " + b));
                Logger.Warning(warning,this);
            }
            return articlesWithoutSiplus.FirstOrDefault();
        }

        /// <summary>
        /// Only racks of the graph's first Device are searched. Any article in the "Cpu" group
        /// counts as a CPU.
        /// </summary>
        bool HasCpu(ISolutionGraph migratedSolutionGraph)
        {
            var device = migratedSolutionGraph.GetIdentifiables<Device>().FirstOrDefault();

            return migratedSolutionGraph.GetArticlesPluggedInRacks(device).Any((article) => 
			ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"));
        }
	}
}
