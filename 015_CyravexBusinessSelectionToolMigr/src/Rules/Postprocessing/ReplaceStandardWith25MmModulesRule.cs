/*
 * Applies the selected 25 mm option to migrated ET 200MP devices by swapping each module plugged
 * in their racks for its mapped 25 mm counterpart. When() inserts the RulePassedFact at once if
 * the option is absent or unselected, or if no ET 200MP device was migrated. Otherwise it queues
 * one (device, graph) tuple per ET 200MP device. Then() walks those tuples and replaces modules
 * slot by slot, recording a migration info for each replacement, and finally inserts the
 * RulePassedFact.
 */
namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    using System;
    using System.Linq;
    using Devices;
    using Facts;
    using Helper;
    using Model;
    using Rule;
    using Rule.Fact;
    using SelectionTool.Model;
    using SelectionTool.Model.Network;
    using SelectionTool.Model.ValueObjects;

    /// <summary>
    /// This rule checks if any standard modules can be replaced by 25mm versions.
    /// </summary>
    public class ReplaceStandardWith25MmModulesRule : BaseCreateMigrationRule
    {
        #region Helpers
        private void CheckReplaceModulesInMigratedDeviceGraph(ISolutionGraph migratedDeviceGraph, Device migratedDevice)
        {
            // Ties infos written during the replacements to this device until the loop finishes.
            MigrationInfoManager.CurrentMigrationTarget = migratedDevice;

            // ToList fixes the set of modules before the loop, which removes and adds articles in
            // this same graph, so newly plugged 25 mm modules are not visited.
            var modules = migratedDeviceGraph.GetArticlesPluggedInRacks(migratedDevice).ToList();
            foreach (var module in modules)
            {
                CheckReplaceWith25MmModule(module, migratedDeviceGraph, migratedDevice);
            }

            MigrationInfoManager.CurrentMigrationTarget = null;
        }

        private void CheckReplaceWith25MmModule(Article module, ISolutionGraph migratedSolutionGraph, Device migratedDevice)
        {
            var migrationTargetInfo = ProductService.GetStandardTo25MmMigrationMappingForMlfb(module.Mlfb);

            // A module without a 25 mm mapping is left unchanged.
            if (migrationTargetInfo == null)
            {
                return;
            }

            // When several targets are mapped, only the first is used.
            var target25MmMlfb = migrationTargetInfo.MigrationTargetMlfbs.First();
            Logger.Info(string.Format("Replacing standard module {0} with 25mm replacement {1}", module.Mlfb, target25MmMlfb), this);

            // The slot is looked up before the module is removed, because the replacement goes
            // into that same slot.
            var slot = ArticleHelper.GetSlot(migratedSolutionGraph, module);
            if (null == slot)
            {
                Logger.Warning("No slot found for module " + module.Mlfb, this);
                // Without a slot the module is kept and only a warning is logged.
                return;
            }

            migratedSolutionGraph.Remove(module);

            var newModule = SolutionFactory.CreateModule(target25MmMlfb);
            SlotHelper.AddArticle(migratedSolutionGraph, slot, newModule);

            Logger.Info("ET 200MP - standard module replaced with 25mm module " + target25MmMlfb, this);
            // The old module is passed as context, and both order numbers are passed as message
            // arguments.
            MigrationInfoManager.AddInfo(migratedDevice, "Migration.StandardModuleReplacedWith25mmModule", module, new[] { module.Mlfb, target25MmMlfb });
        }
        #endregion Helpers

        #region BTM

        /// <inheritdoc/>
        public override void Then()
        {
            base.Then();

            // The MigrationSourceFact is only checked for presence here; its content is not used
            // further.
            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            if (sourceFact == null)
            {
                throw new MigrationException("No MigrationSourceFact");
            }

            var migratedTuples = GetWhenResultObjects<Tuple<Device, ISolutionGraph>>();
            foreach (Tuple<Device, ISolutionGraph> tuple in migratedTuples)
            {
                var device = tuple.Item1;
                if (null == device)
                {
                    // A null device or graph in a queued tuple is a hard error, not a skip.
                    throw new Exception("device is not set.");
                }

                var solutionGraph = tuple.Item2;
                if (null == solutionGraph)
                {
                    throw new Exception("graph from device is not set.");
                }

                CheckReplaceModulesInMigratedDeviceGraph(solutionGraph, device);
            }

            MigrationInfoManager.CurrentMigrationTarget = null;

            // there are no violations or we were successful, so the rule has to be passed
            FactLocator.Insert(new RulePassedFact<ReplaceStandardWith25MmModulesRule>(), this);
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!FactLocator.Exists<AllDevicesMigratedFact>(this))
            {
                return false;
            }

            // Without option groups the rule neither fires nor passes, unlike the
            // unselected-option case below.
            var optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();

            if (optionGroupsFact == null)
            {
                return false;
            }

            // The as-cast yields null for any other option type, and ?. carries that null into
            // check25MmOption, which the rule then treats as not selected.
            var selectionOptionsContainure = optionGroupsFact.OptionGroups.GetIdentifiable(Ids.ET200MP_25MMModulesChoice)
                                                   as ValuesOption<ISelectionOption>;
            var check25MmOption = selectionOptionsContainure?.Values.FirstOrDefault(value => value.Id == Ids.ET200MP_25MMModules_25MM);

            if (check25MmOption == null || !check25MmOption.IsSelected)
            {
                // Marks the rule as passed without changes, so rules waiting on this fact can
                // continue.
                FactLocator.Insert(new RulePassedFact<ReplaceStandardWith25MmModulesRule>(), this);
                return false;
            }

            // Flattens the candidates of every resolved MigratedSolutionGraphFact.
            var migrationCandidates = FactLocator.Resolve<MigratedSolutionGraphFact>(this).SelectMany(item => item.MigrationCandidates);
            foreach (var migrationGraph in migrationCandidates)
            {
                var migratedDevice = migrationGraph.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (null == migratedDevice)
                {
                    // Here a graph without a device stops the migration, whereas
                    // CpuWithoutProfibusRule skips such graphs.
                    throw new MigrationException("No migrated device.");
                }

                if (migratedDevice.DeviceTypeId != DeviceTypeIds.ET200_MP)
                {
                    continue;
                }

                var rc = new RuleConstraint(new Tuple<Device, ISolutionGraph>(migratedDevice, migrationGraph.SolutionGraph), this);
                WhenResults.Add(rc);
            }

            if (!WhenResults.Any())
            {
                // No ET 200MP device means nothing to replace, so the rule passes directly.
                FactLocator.Insert(new RulePassedFact<ReplaceStandardWith25MmModulesRule>(), this);
            }

            return WhenResults.Any();
        }
        #endregion BTM
    }
}
