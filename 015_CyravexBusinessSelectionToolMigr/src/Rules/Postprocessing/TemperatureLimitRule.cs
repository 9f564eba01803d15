/*
 * Once all devices are migrated, checks each migrated solution graph against temperature limits,
 * and only when a minimum or maximum temperature option above 0 is set. If any module of the
 * graph's first device fails CalculationHelper.CheckArticleTemperature, an error is added to that
 * device. Then always inserts the rule's pass fact afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    public class TemperatureLimitRule : BaseCreateMigrationRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return FactLocator.Exists<AllDevicesMigratedFact>(this);
        }

        public override void Then()
        {
            base.Then();

            CheckAllSolutionGraphs();

            FactLocator.Insert(new RulePassedFact<TemperatureLimitRule>(),this);
        }

        void CheckAllSolutionGraphs()
        {
            // Only the first MigratedSolutionGraphFact and the first OptionGroupsFact are used.
            var migratedSolutionGraphFact = FactLocator.Resolve<MigratedSolutionGraphFact>(this).FirstOrDefault();
            var optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();

            foreach (var migrationCandidate in migratedSolutionGraphFact.MigrationCandidates)
            {
                CheckTemperatureLimits(migrationCandidate.SolutionGraph, optionGroupsFact.OptionGroups);
            }

            // remove migration target
            MigrationInfoManager.CurrentMigrationTarget = null;
        }

        void CheckTemperatureLimits(ISolutionGraph solutionGraph, IEnumerable<OptionGroup> optionGroups)
        {
            var tempMin = ModelQueryHelper.GetIdentifiable(optionGroups, Ids.MigrationOption_TemperatureMin) as IntegerOption;
            var tempMax = ModelQueryHelper.GetIdentifiable(optionGroups, Ids.MigrationOption_TemperatureMax) as IntegerOption;

            // optionGroup not set or no limit specified (value is 0)
            if (((tempMin == null) || !(tempMin.Value > 0)) && ((tempMax == null) || !(tempMax.Value > 0)))
            {
                Logger.Info("No temperature limit specified for migrated device", new object());
                return;
            }

            // options not null and limit specified
            var migratedDevice = solutionGraph.GetIdentifiables<Device>().FirstOrDefault();

            // All stops at the first failing module. A device with no modules counts as satisfied.
            var result = solutionGraph.GetModules(migratedDevice)
                                    .All((module) => CalculationHelper.CheckArticleTemperature(module.Mlfb, migratedDevice, ProductService));

            if (result)
            {
                Logger.Info("All temperature limits satisfied.", new object());
                return;
            }

            // The migration target is set only when an error is added here; CheckAllSolutionGraphs
            // clears it after the loop.
            MigrationInfoManager.CurrentMigrationTarget = migratedDevice;
            MigrationInfoManager.AddError(migratedDevice, "Migration.TemperatureRangeExceeded");
        }
    }
}
