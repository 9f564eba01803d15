/*
 * Reports an error for each migrated ET 200 MP, SP, AL or ECOPN device that has no interface
 * module plugged in its racks. It adds errors only and does not change the graph. When() waits
 * until all devices are migrated and WithoutCPURule has passed. It then queues a (device, graph,
 * source) tuple for each matching device, or inserts its own RulePassedFact directly if none
 * match. Then() validates each tuple, runs the check with CurrentMigrationTarget set to the
 * device, and inserts the passed fact afterwards.
 */
namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    using System;
    using System.Linq;
    using Devices;
    using Facts;
    using Model;
    using Rule;
    using Rule.Fact;
    using SelectionTool.Model;
    using SelectionTool.Model.Network;

    /// <summary>
    /// This rule checks if all ET200 SP/AL/MP/ECOPN migrated devices has at least on IM.
    /// if not generate error message.
    /// </summary>
    public class WithoutImRule : BaseCreateMigrationRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WithoutImRule"/> class.
        /// </summary>
        public WithoutImRule()
        {
            RuleType = "Auto";
        }

        #region Check-Methods

        private void CheckForIm(ISolutionGraph migratedSolutionGraph, Device migratedDevice)
        {
            if (HasIm(migratedSolutionGraph, migratedDevice))
            {
                return;
            }

            // The error is attributed to the device itself, with no further message arguments.
            MigrationInfoManager.AddError(migratedDevice, "Migration.MigratedDeviceMissesIm", null);
        }

        private void CheckMigratedDeviceGraph(ISolutionGraph migratedDeviceGraph, Device migratedDevice)
        {
            if (null == migratedDevice)
            {
                throw new MigrationException("No migrated device?");
            }

            // Errors raised by the check are tied to this device while it is inspected, and the
            // target is cleared right after.
            MigrationInfoManager.CurrentMigrationTarget = migratedDevice;

            CheckForIm(migratedDeviceGraph, migratedDevice);

            MigrationInfoManager.CurrentMigrationTarget = null;
        }
        #endregion Check-Methods

        #region Helpers
        /// <summary>
        /// checks whether an IM (interface module) exists.
        /// </summary>
        /// <returns>true if interface-modul exists, else false</returns>
        private bool HasIm(ISolutionGraph migratedSolutionGraph, Device migratedDevice)
        {
            // True as soon as one rack-plugged article belongs to the interface-module group; a
            // device with no plugged articles yields false and so gets the error.
            return migratedSolutionGraph.GetArticlesPluggedInRacks(migratedDevice).Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, ArticleGroupIds.Interfacemodule));
        }

        /// <summary>
        /// Check if DeviceTypeId is ET200_MP, ET200_SP, ET200_AL or ET200_ECOPN.
        /// </summary>
        private static bool IsMatchingEt200Device(Device migratedDevice)
        {
            // Only these four device types are checked for an IM; all other migrated devices are
            // skipped in When.
            return migratedDevice.DeviceTypeId == DeviceTypeIds.ET200_MP
                   || migratedDevice.DeviceTypeId == DeviceTypeIds.ET200_SP
                   || migratedDevice.DeviceTypeId == DeviceTypeIds.ET200_AL
                   || migratedDevice.DeviceTypeId == DeviceTypeIds.ET200_ECOPN;
        }
        #endregion Helpers

        #region BTM

        /// <inheritdoc/>
        public override void Then()
        {
            base.Then();
            var migratedTuples = GetWhenResultObjects<Tuple<Device, ISolutionGraph, Identifiable>>();
            foreach (Tuple<Device, ISolutionGraph, Identifiable> tuple in migratedTuples)
            {
                var device = tuple.Item1;
                if (null == device)
                {
                    throw new Exception("device is not set.");
                }

                var solutionGraph = tuple.Item2;
                if (null == solutionGraph)
                {
                    throw new Exception("graph from device is not set.");
                }

                // The source is validated for presence but plays no part in the IM check.
                var source = tuple.Item3;
                if (null == source)
                {
                    throw new Exception("source of migration is not set.");
                }

                CheckMigratedDeviceGraph(solutionGraph, device);
            }

            // Clears the target again so that later rules do not inherit the last device.
            MigrationInfoManager.CurrentMigrationTarget = null;

            // there are no violations or we were successful, so the rule has to be passed
            FactLocator.Insert(new RulePassedFact<WithoutImRule>(), this);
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

            // Orders this rule after WithoutCPURule: the IM check runs only once that rule has
            // inserted its passed fact.
            if (!FactLocator.Exists<RulePassedFact<WithoutCPURule>>(this))
            {
                return false;
            }

            var migrationCandidates = FactLocator.Resolve<MigratedSolutionGraphFact>(this).SelectMany(item => item.MigrationCandidates);
            foreach (var migrationGraph in migrationCandidates)
            {
                var migratedDevice = migrationGraph.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (null == migratedDevice)
                {
                    // A candidate graph without a device stops the migration with an exception
                    // rather than being skipped.
                    throw new MigrationException("No migrated device.");
                }

                if (!IsMatchingEt200Device(migratedDevice))
                {
                    continue;
                }

                var rc = new RuleConstraint(
                    new Tuple<Device, ISolutionGraph, Identifiable>(migratedDevice, migrationGraph.SolutionGraph, migrationGraph.Source), this);
                WhenResults.Add(rc);
            }

            if (!WhenResults.Any())
            {
                // With no matching ET 200 device there is nothing to check, so the rule passes
                // without running Then.
                FactLocator.Insert(new RulePassedFact<WithoutImRule>(), this);
            }

            return WhenResults.Any();
        }
        #endregion BTM
    }
}
