/*
 * Builds one device of TargetDeviceType named MigratedDeviceName. Every migrated article of every
 * mapping is then placed into it through MigrateInSameDevice, so no further device is created.
 * CurrentMigrationTarget points to this device for the whole run and is reset to null afterwards.
 * The returned graph is the same MigratedSolutionGraph instance that the factory wrote into.
 */
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;

namespace Cyravex.Business.SelectionTool.Migration.Builders.ConcreteImplementations
{
    internal class Et200AlDeviceBuilder : BaseDeviceBuilder
    {
        public Et200AlDeviceBuilder(MigrationMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override ISolutionGraph GetTargetDeviceGraph()
        {
            var deviceFactory = DeviceFactoryService.GetFactory(TargetDeviceType, MigratedSolutionGraph);
            var targetDevice = deviceFactory.CreateDevice(DestinationProject, MigratedDeviceName);
            InfoManager.CurrentMigrationTarget = targetDevice;
            InfoManager.AddLogging(targetDevice, SourceDevice);
            foreach (var migrationMapping in MigrationMappings)
            {
                // ToList evaluates the article numbers once, before any module for this mapping is
                // added.
                var mlfbOfTargetModules = ArticleMigrationHelper.GetMigratedArticleMlfb(MigrationMappings, new Article(migrationMapping.Key), targetDevice, Logger, InfoManager).ToList();
                foreach (var migratedMlfb in mlfbOfTargetModules)
                {
                    //Et200AL
                    //All modules are added in one device
                    //The could be overhanging, but no error is reported
                    MigrateInSameDevice(deviceFactory, targetDevice, migrationMapping, migratedMlfb);
                }
            }
            // Cleared only after all mappings have been placed.
            InfoManager.CurrentMigrationTarget = null; //Reset
            return MigratedSolutionGraph;
        }
    }
}
