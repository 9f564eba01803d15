/*
 * Builds a first device of TargetDeviceType named MigratedDeviceName. Each migrated article of
 * each mapping is then placed through MigrateInMultiDevices, which creates further devices with
 * the same name when no free slot is returned. Mappings and article numbers are handled in
 * enumeration order, so module order is kept across devices.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Builders.ConcreteImplementations
{
    internal class Et200EcoPnDeviceBuilder : BaseDeviceBuilder
    {
        public Et200EcoPnDeviceBuilder(MigrationMetaInfos metaInfos) : base(metaInfos)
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
                var mlfbOfTargetModules = ArticleMigrationHelper.GetMigratedArticleMlfb(MigrationMappings, new Article(migrationMapping.Key), targetDevice, Logger, InfoManager).ToList();
                foreach (var migratedMlfb in mlfbOfTargetModules)
                {
                    //ET200 ECO_PN multi device handling
                    //Keep module order
                    MigrateInMultiDevices(deviceFactory, targetDevice, migrationMapping, migratedMlfb);
                }
            }
            // After an overflow, the shared target may point at a later device than targetDevice;
            // clearing it ends the run in either case.
            InfoManager.CurrentMigrationTarget = null; //Reset
            return MigratedSolutionGraph;
        }
    }
}
