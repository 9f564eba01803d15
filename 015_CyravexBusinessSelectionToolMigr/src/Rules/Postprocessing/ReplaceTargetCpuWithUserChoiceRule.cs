/*
 * Defines a post-processing migration rule that replaces the CPU in migrated S7 devices with the
 * alternative the user picked in the options dialog. When runs only after all devices are migrated
 * and only if the source holds an S7_300 or S7_400 device. It then builds a map from source CPU
 * MLFB to the chosen replacement article and stores it in the when results. Then reads the map
 * back, finds each candidate's source CPU, and for any mapped MLFB removes the migrated CPU and
 * plugs the chosen one.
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
    /// Replaces the Cpu in the target solution graph with the replacement the user chose during options dialog
    /// </summary>
    public class ReplaceTargetCpuWithUserChoiceRule : BaseCreateMigrationRule
    {
        /// <summary>
        /// Needs an OptionGroupsFact to be present. It flattens the identifiables of all its option
        /// groups and keeps only OptionGroup items whose Id, cast to int, is at least 3000.
        /// </summary>
        private void CheckForCpuReplacementChoice()
        {
            var optionGroups = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault()
                                          .OptionGroups.SelectMany(og => og.Identifiables).OfType<OptionGroup>()
                                          .Where(og => (int)og.Id >= 3000);

            var userChoices = new Dictionary<string, Article>();
            foreach (OptionGroup optionGroup in optionGroups)
            {
                Article replacementCpuChoice = GetUserChoiceForTargetCpu(optionGroup);
                if (null == replacementCpuChoice)
                    continue;

                // The first involved object of the group is taken as the source CPU; groups whose
                // first object is not an Article are skipped.
                Article sourceCpu = optionGroup.InvolvedObjects.First() as Article;
                if (null == sourceCpu)
                    continue;

                // The key is the MLFB, so two groups for the same source CPU type leave only the
                // later choice in the map.
                userChoices[sourceCpu.Mlfb] = replacementCpuChoice;
            }
            // The map is added even when empty, so Then still runs and simply finds no MLFB to
            // replace.
            WhenResults.Add(new RuleConstraint(userChoices, this));
        }

        /// <summary>
        /// Returns null when the group has no CPU alternative option of the expected type, when the
        /// keep value is selected, or when nothing is selected. Otherwise it returns the first
        /// involved object of the first selected value.
        /// </summary>
        private static Article GetUserChoiceForTargetCpu(OptionGroup optionGroup)
        {
            var replacementCpuChoiceOption = optionGroup.GetIdentifiable(Ids.MigrationOption_CpuUserAlternativeChoice) as ValuesOption<ISelectionOption>;
            if (null == replacementCpuChoiceOption)
                return null;

            // The keep value is checked first because, once selected, it would otherwise be
            // returned as the first selected value.
            var noReplaceChoice = replacementCpuChoiceOption.Values.FirstOrDefault(value => value.Id == Ids.MigrationOption_CpuUserAlternative_Keep);
            if (noReplaceChoice != null && noReplaceChoice.IsSelected)
                return null;

            var userChoice = replacementCpuChoiceOption.Values.FirstOrDefault(value => value.IsSelected);
            if (null != userChoice)
               return userChoice.InvolvedObjects.First() as Article;

            return null;
        }

        /// <summary>
        /// Removes only the first article in the device's racks that belongs to the "Cpu" article
        /// group; if there is none, the device is left unchanged.
        /// </summary>
        private void RemoveCpuInDevice(ISolutionGraph migratedSolutionGraph, Device migratedDevice)
        {
            Article currentCpu = migratedSolutionGraph.GetArticlesPluggedInRacks(migratedDevice).FirstOrDefault(
                art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Cpu"));

            if (null == currentCpu)
                return;

            migratedSolutionGraph.Remove(currentCpu);
        }

        private void ReplaceCpu(ISolutionGraph migratedSolutionGraph, Device migratedDevice, Article replacementCpuChoice)
        {
            RemoveCpuInDevice(migratedSolutionGraph, migratedDevice);
            Rack rack = DeviceHelper.GetRacks(migratedSolutionGraph, migratedDevice, false).FirstOrDefault();
            // The replacement goes into the device's first rack through the S7-1500 plug helper.
            S71500MigrationHelper.PlugArticle(ProductService, migratedSolutionGraph, rack, replacementCpuChoice, migratedDevice, Logger, MigrationInfoManager);
            Logger.Info("Replacement CPU installed - " + replacementCpuChoice.Mlfb, this);
            MigrationInfoManager.AddInfo(migratedDevice, "Migration.CpuWasSwappedForUserChoice", null, null);
        }

        /// <summary>
        /// The match is by source CPU MLFB, so every candidate whose source CPU has the same MLFB
        /// gets the same replacement. Candidates without a source CPU or without a map entry keep
        /// their migrated CPU.
        /// </summary>
        private void ReplaceCpuInAllSolutionGraphs(IDictionary<string, Article> cpuChoiceMap)
        {
            var facts = FactLocator.Resolve<MigratedSolutionGraphFact>(this).FirstOrDefault();
            if (null == facts)
                return;

            foreach (var candidate in facts.MigrationCandidates)
            {
                Device migratedDevice = candidate.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (null == migratedDevice)
                {
                    throw new MigrationException("No migrated device?");
                }

                MigrationInfoManager.CurrentMigrationTarget = migratedDevice;

                Article sourceCpu = SourceSolutionGraph.GetArticlesPluggedInRacks(candidate.Source as Device).FirstOrDefault(
                    art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Cpu"));
                if (null == sourceCpu)
                    continue;

                if (!cpuChoiceMap.ContainsKey(sourceCpu.Mlfb))
                    continue;

                ReplaceCpu(candidate.SolutionGraph, migratedDevice, cpuChoiceMap[sourceCpu.Mlfb]);
            }

            MigrationInfoManager.CurrentMigrationTarget = null;
        }

        #region Properties & Methods

        public override void Then()
        {
            base.Then();

            // Reads back the map stored by CheckForCpuReplacementChoice during When.
            var userChoices = GetWhenResultObjects<Dictionary<string, Article>>().FirstOrDefault();
            if (null == userChoices)
                throw new RuleException(this, "missing user choice map - cannot replacing cpu");

            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            if (null == sourceFact)
            {
                throw new MigrationException("No MigrationSourceFact");
            }

            ReplaceCpuInAllSolutionGraphs(userChoices);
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

            // The user-choice lookup runs only if at least one source device is an S7_300 or
            // S7_400. Otherwise no result is added and the rule does not fire.
            if (sourceFact.Devices.Any(device => device.DeviceTypeId == "S7_300"
                                                 || device.DeviceTypeId == "S7_400"))
            {
                CheckForCpuReplacementChoice();
            }

            // Inserted whether or not a choice map was produced.
            FactLocator.Insert(new RulePassedFact<ReplaceTargetCpuWithUserChoiceRule>(), this); 
            return WhenResults.Any();
        }

        #endregion
    }
}
