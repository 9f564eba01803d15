/*
 * Chooses the device builder for a migration: all fields of the meta infos are checked first, then
 * the target device type string selects the concrete builder.
 */
using System;
using Cyravex.Business.SelectionTool.Migration.Builders.ConcreteImplementations;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Builders
{
    internal class DeviceBuilderFactory
    {
        /// <summary>
        /// Checks run in a fixed order and the first failure throws. Both strings reject empty as
        /// well as null but still throw ArgumentNullException, whose parameter name is the bare
        /// property name, e.g. "ProductService".
        /// </summary>
        private static void CheckMetaInfos(MigrationMetaInfos metaInfos)
        {
            if (metaInfos.ProductService == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.ProductService));
            }
            if (metaInfos.DestinationProject == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.DestinationProject));
            }
            if (metaInfos.DeviceFactoryService == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.DeviceFactoryService));
            }
            if (metaInfos.InfoManager == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.InfoManager));
            }
            if (metaInfos.Logger == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.Logger));
            }
            if (string.IsNullOrEmpty(metaInfos.MigratedDeviceName))
            {
                throw new ArgumentNullException(nameof(metaInfos.MigratedDeviceName));
            }
            if (metaInfos.MigratedSolutionGraph == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.MigratedSolutionGraph));
            }
            if (metaInfos.MigrationMappings == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.MigrationMappings));
            }
            if (metaInfos.SourceDevice == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.SourceDevice));
            }
            if (metaInfos.SourceSolutionGraph == null)
            {
                throw new ArgumentNullException(nameof(metaInfos.SourceSolutionGraph));
            }
            if (string.IsNullOrEmpty(metaInfos.TargetDeviceType))
            {
                throw new ArgumentNullException(nameof(metaInfos.TargetDeviceType));
            }
        }

        /// <summary>
        /// Validation runs before the switch, so an unsupported type combined with a missing
        /// service reports the missing service instead.
        /// </summary>
        internal static IDeviceBuilder GetTargetDeviceBuilder(MigrationMetaInfos metaInfos)
        {
            CheckMetaInfos(metaInfos);
            // Exact, case-sensitive match: "ET200_AL" yields Et200AlDeviceBuilder, while
            // "et200_al" falls to the default and throws.
            switch (metaInfos.TargetDeviceType)
            {
                case "ET200_AL":
                    return new Et200AlDeviceBuilder(metaInfos);
                case "ET200_ECOPN":
                    return new Et200EcoPnDeviceBuilder(metaInfos);
                default:
                    // Any other non-empty type ends here with a plain Exception naming that type.
                    throw new Exception($"DeviceType {metaInfos.TargetDeviceType} is not supported.");
            }
        }
    }
}
