/*
 * Once all devices are migrated, compares each migrated device's module width with the
 * maximum-width option, read in millimetres. An error is added when the width exceeds the limit.
 * Missing facts or a migration candidate without a device abort with a MigrationException.
 * CurrentMigrationTarget is set per device and cleared after the loop, and then the pass fact is
 * inserted.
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
using Cyravex.Units;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
	public class WidthLimitRule : BaseCreateMigrationRule
	{
        /// <summary>
        /// The two facts are required here, unlike in WithoutCPURule, which simply returns when the
        /// graph fact is missing.
        /// </summary>
        void CheckAllSolutionGraphs()
        {
            var migratedSolutionGraphFact = FactLocator.Resolve<MigratedSolutionGraphFact>(this).FirstOrDefault();
            if (migratedSolutionGraphFact == null)
                {
                throw new MigrationException("No MigratedSolutionGraphFact available.");
            }

            var optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionGroupsFact == null)
            {
                throw new MigrationException("No OptionGroupsFact available.");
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

                CheckWidth(migratedDevice, migrationCandidate.SolutionGraph, optionGroupsFact.OptionGroups);
            }

            // remove migration target
            MigrationInfoManager.CurrentMigrationTarget = null;
        }

        void CheckWidth(Device migratedDevice, ISolutionGraph solutionGraph, IEnumerable<OptionGroup> optionGroups)
        {
            // The width is calculated even when no limit option exists and the result is then
            // unused.
            var width = CalculationHelper.CalculateDimensionModulesWidth(migratedDevice, solutionGraph, ProductService).ValueWithUnit;

            // Without a width option, the device is not checked and nothing is logged.
            var widthOption = ModelQueryHelper.GetIdentifiable(optionGroups, Ids.MigrationOption_MaxDeviceWidth) as IntegerOption;
            if (null == widthOption)
            {
                return;
            }
            
            if (widthOption.Value > 0)
            {
                // The option value is read as millimetres; for example, 480 becomes "480" mm. An
                // error is added only when the width is strictly greater, so a width of exactly
                // 480 mm passes.
                ValueWithUnit rangeLimit = ValueWithUnit.Create(widthOption.Value.ToString(),Unit.MilliMeter);
                if (width > rangeLimit)
                {
                    MigrationInfoManager.AddError(migratedDevice, "Migration.MaxAllowedWidthExceeded");
                }
            }
            else
            {
                // A value of 0 or less means there is no limit, so the check is only logged.
                Logger.Info("No max. width specified for migrated device", new object());
            }
        }

        public override void Then()
        {
            base.Then();

            CheckAllSolutionGraphs();

            FactLocator.Insert(new RulePassedFact<WidthLimitRule>(),this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return FactLocator.Exists<AllDevicesMigratedFact>(this);
        }
	}
}
