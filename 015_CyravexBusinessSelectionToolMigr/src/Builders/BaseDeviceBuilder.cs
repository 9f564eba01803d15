/*
 * Base for device builders that place migrated modules into a migrated solution graph. The
 * constructor copies each setting from MigrationMetaInfos into read-only properties. Subclasses
 * implement GetTargetDeviceGraph and call MigrateInSameDevice or MigrateInMultiDevices for each
 * migrated article number. Both methods ask Et200MigrationHelper for the next free module slot.
 * With a slot, the module goes into that slot's rack; without one, it is either attached to the
 * device without a slot and warned about, or a new device of the same type and name is created and
 * placement retried. InfoManager.CurrentMigrationTarget is shared state that these methods update.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;

namespace Cyravex.Business.SelectionTool.Migration.Builders
{
    internal abstract class BaseDeviceBuilder : IDeviceBuilder
    {
        protected Project DestinationProject { get; }
        protected IDeviceFactoryService DeviceFactoryService { get; }
        protected InfoManager InfoManager { get; }
        protected ILogger Logger { get; }
        protected string MigratedDeviceName { get; }
        protected ISolutionGraph MigratedSolutionGraph { get; }
        /// <summary>
        /// Keyed by source article string: each key is wrapped into Article and Module objects when
        /// migration info is recorded for a placed module.
        /// </summary>
        protected IDictionary<string, MigrationTargetInfo> MigrationMappings { get; }
        protected IProductService ProductService { get; }
        protected Device SourceDevice { get; }
        protected ISolutionGraph SourceSolutionGraph { get; }
        protected string TargetDeviceType { get; }

        /// <summary>
        /// Copies values without checking them; DeviceBuilderFactory.GetTargetDeviceBuilder
        /// validates the meta infos before it constructs a builder.
        /// </summary>
        internal BaseDeviceBuilder(MigrationMetaInfos metaInfos)
        {
            TargetDeviceType = metaInfos.TargetDeviceType;
            MigratedDeviceName = metaInfos.MigratedDeviceName;
            InfoManager = metaInfos.InfoManager;
            Logger = metaInfos.Logger;
            SourceDevice = metaInfos.SourceDevice;
            SourceSolutionGraph = metaInfos.SourceSolutionGraph;
            MigratedSolutionGraph = metaInfos.MigratedSolutionGraph;
            DestinationProject = metaInfos.DestinationProject;
            MigrationMappings = metaInfos.MigrationMappings;
            DeviceFactoryService = metaInfos.DeviceFactoryService;
            ProductService = metaInfos.ProductService;
        }

        public abstract ISolutionGraph GetTargetDeviceGraph();

        /// <summary>
        /// Adds the article to the device with no rack or slot and, unlike AddModuleInSlot, adds no
        /// default accessories before recording the not-plugged warning.
        /// </summary>
        private void AddModuleInDevice(IDeviceFactory deviceFactory, Device targetDevice, KeyValuePair<string, MigrationTargetInfo> migrationMapping, string migratedMlfb)
        {
            var module = deviceFactory.AddArticle(migratedMlfb);

            AddUnpluggedModuleMigrationWarning(targetDevice, migratedMlfb, migrationMapping, module);
        }

        private void AddModuleInSlot(Slot slot, IDeviceFactory deviceFactory, Device targetDevice, string migratedMlfb, KeyValuePair<string, MigrationTargetInfo> migrationMapping)
        {
            // The rack is looked up in the migrated graph, so the article is added under the
            // slot's name in the rack that owns that slot.
            var rack = MigratedSolutionGraph.GetRack(slot);
            var module = deviceFactory.AddArticle(rack, slot.Name, migratedMlfb);
            deviceFactory.AddDefaultAccessories(module);

            AddPluggedModuleMigrationInfo(slot, migratedMlfb, migrationMapping, module);
        }

        private void AddPluggedModuleMigrationInfo(Slot slot, string migratedMlfb, KeyValuePair<string, MigrationTargetInfo> migrationMapping, Article module)
        {
            Logger.Info($"  ---> module {migratedMlfb} plugged into slot #{slot.SlotPositionInRack}", new object());
            // Links the new module to the source article named by the mapping key; the unplugged
            // path makes the same two calls.
            ArticleMigrationHelper.AddMigrationInfoForMigratedArticle(module, new Article(migrationMapping.Key), MigrationMappings, InfoManager);
            InfoManager.AddLogging(new Module(migrationMapping.Key), module);
        }

        private void AddUnpluggedModuleMigrationWarning(Device targetDevice, string migratedMlfb, KeyValuePair<string, MigrationTargetInfo> migrationMapping, Article module)
        {
            Logger.Info($"  ---> module {migratedMlfb} plugged into device #{targetDevice.Name}", new object());
            ArticleMigrationHelper.AddMigrationInfoForMigratedArticle(module, new Article(migrationMapping.Key), MigrationMappings, InfoManager);
            InfoManager.AddLogging(new Module(migrationMapping.Key), module);
            // Only the unplugged path adds this warning, attached to the target device with the
            // module as its subject.
            InfoManager.AddWarning(targetDevice, "Migration.NotPluggedDuringMigration", module);
        }

        /// <summary>
        /// Recursive: when no free slot is returned, a new device with the same type id and name is
        /// created and the call repeats on it, so placement ends only on a device that yields a
        /// free slot.
        /// </summary>
        protected void MigrateInMultiDevices(IDeviceFactory deviceFactory, Device targetDevice, KeyValuePair<string, MigrationTargetInfo> migrationMapping, string migratedMlfb)
        {
            var freeSlot = Et200MigrationHelper.GetNextFreeModuleSlot(MigratedSolutionGraph, ProductService, targetDevice);
            if (freeSlot != null)
            {
                AddModuleInSlot(freeSlot, deviceFactory, targetDevice, migratedMlfb, migrationMapping);
            }
            else
            {
                var newDeviceFactory = DeviceFactoryService.GetFactory(targetDevice.DeviceTypeId, MigratedSolutionGraph);
                var newTargetDevice = newDeviceFactory.CreateDevice(DestinationProject, targetDevice.Name);
                // Points the shared target at the new device; it stays set after return until the
                // subclass resets it.
                InfoManager.CurrentMigrationTarget = newTargetDevice;
                InfoManager.AddLogging(newTargetDevice, SourceDevice);

                MigrateInMultiDevices(newDeviceFactory, newTargetDevice, migrationMapping, migratedMlfb);
            }
        }

        /// <summary>
        /// Never creates a device: when no free slot is returned, the module is attached to this
        /// same device without a slot.
        /// </summary>
        protected void MigrateInSameDevice(IDeviceFactory deviceFactory, Device targetDevice, KeyValuePair<string, MigrationTargetInfo> migrationMapping, string migratedMlfb)
        {
            var freeSlot = Et200MigrationHelper.GetNextFreeModuleSlot(MigratedSolutionGraph, ProductService, targetDevice);
            if (freeSlot != null)
            {
                AddModuleInSlot(freeSlot, deviceFactory, targetDevice, migratedMlfb, migrationMapping);
            }
            else
            {
                AddModuleInDevice(deviceFactory, targetDevice, migrationMapping, migratedMlfb);
            }
        }
    }
}
