/*
 * Migrates ET200 family devices along one of three paths, chosen from the pair of source device
 * type and target family. MigrateSpecificDevice checks its inputs and resolves the option groups
 * fact and the global culture before it dispatches. ET200_S to ET200_SP goes to the S-to-SP
 * helper, ET200_ECO to ET200_ECOPN or ET200_AL goes through a device builder, and every other pair
 * goes to the general ET200 helper. MigrateToTargetDevices runs this once per selected target
 * choice and records each resulting graph as a migration candidate of the source device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Migration.Builders;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices
{
    public abstract class BaseEt200CreateDeviceRule: BaseCreateDeviceRule
    {
        protected override void MigrateSpecificDevice(Device sourceDevice,
                                                      string migratedDeviceName,
                                                      string targetDeviceType,
                                                      ISolutionGraph migratedSolutionGraph,
                                                      Project destinationProject,
                                                      Dictionary<string, MigrationTargetInfo> migrationMappings)
        {
            if ( null == sourceDevice )
            {
                throw new ArgumentNullException( "sourceDevice" );
            }
            // An empty target type is refused the same way as null, since no branch below could
            // match it.
            if ( string.IsNullOrEmpty( targetDeviceType ) )
            {
                throw new ArgumentNullException( "targetDeviceType" );
            }

            // The fact is required before any branch runs; of the three branches, only the S-to-SP
            // helper receives it.
            var optionsGroupsFact = FactLocator.Resolve<OptionGroupsFact>( this ).FirstOrDefault();
            if ( null == optionsGroupsFact )
            {
                throw new Exception( "option group fact is not set. This is important for the evaluation criteria." );
            }

            var globalCulture = FactLocator.ResolveGlobal<System.Globalization.CultureInfo>();

            // The type comes before the name in the message: a device 'PLC1' of type ET200_S logs
            // "Migrating device ET200_S 'PLC1':".
            Logger.Info( string.Format( "Migrating device {1} '{0}':", sourceDevice.Name, sourceDevice.DeviceTypeId ), this );
            if ( ( sourceDevice.DeviceTypeId == "ET200_S" ) && ( targetDeviceType == "ET200_SP" ) )
            {
                // Only this branch needs the product application service, so its absence fails
                // only ET200_S to ET200_SP migrations.
                var iProductApplicationService = FactLocator.ResolveGlobal<IProductApplicationService>();
                if ( iProductApplicationService == null )
                {
                    throw new Exception( "product application service is not set." );
                }
                Et200StoSpMigrationHelper.MigrateDevice( optionsGroupsFact, targetDeviceType, migratedDeviceName, ProductService, MigrationInfoManager, Logger,
                                                         sourceDevice, SourceSolutionGraph, migratedSolutionGraph, destinationProject, migrationMappings,
                                                         globalCulture, iProductApplicationService );
            }
            else if ( ( sourceDevice.DeviceTypeId == "ET200_ECO" ) && ( targetDeviceType == "ET200_ECOPN" ) ||
                      ( sourceDevice.DeviceTypeId == "ET200_ECO" ) && ( targetDeviceType == "ET200_AL" ) )
            {
                // Both ECO targets share this path; all the inputs are bundled into one meta info
                // object for the builder factory.
                var migrationMetaInfo = new MigrationMetaInfos
                                        {
                                            DestinationProject     = destinationProject,
                                            InfoManager            = MigrationInfoManager,
                                            Logger                 = Logger,
                                            MigratedDeviceName     = migratedDeviceName,
                                            MigratedSolutionGraph  = migratedSolutionGraph,
                                            MigrationMappings      = migrationMappings,
                                            SourceDevice           = sourceDevice,
                                            SourceSolutionGraph    = SourceSolutionGraph,
                                            TargetDeviceType       = targetDeviceType,
                                            ProductService         = ProductService,
                                            DeviceFactoryService   = DeviceFactoryService
                                        };
                var targetDeviceBuilder = DeviceBuilderFactory.GetTargetDeviceBuilder( migrationMetaInfo );

                // The result of GetTargetDeviceGraph is not used here; the graph passed in the
                // meta infos is the one the caller returns.
                targetDeviceBuilder.GetTargetDeviceGraph();
            }
            else
            {
                Et200MigrationHelper.MigrateDevice( targetDeviceType, migratedDeviceName, ProductService, MigrationInfoManager, Logger,
                                                    sourceDevice, SourceSolutionGraph, migratedSolutionGraph, destinationProject, migrationMappings, globalCulture );
            }

            Logger.Info( string.Format( "Migration completed for source device '{0}'.", sourceDevice.Name ), this );
        }


        protected void MigrateToTargetDevices( ValuesOption<ISelectionOption> migrationTargetChoice, Device device, string migratedDeviceName )
        {
            var migratedSolutionGraphFact = FactLocator.Resolve<MigratedSolutionGraphFact>( this ).FirstOrDefault();
            if ( null == migratedSolutionGraphFact )
            {
                throw new MigrationException( "No MigratedSolutionGraphFact" );
            }

            // Existing candidates for this device are dropped first, so running the rule again
            // replaces them rather than adding to them.
            migratedSolutionGraphFact.RemoveMigrationCandidatesForSourceDevice( device );

            // Migrate to target type
            foreach ( var targetTypeChoiceEntry in migrationTargetChoice.Values.Where( choice => choice.IsSelected ) )
            {
                // Each selected choice yields its own graph: with two targets selected the device
                // gets two candidates, and with none it gets none.
                var destinationSolutionGraph = MigrateDeviceAsNewSolutionGraph( device, targetTypeChoiceEntry.Id, migratedDeviceName );
                migratedSolutionGraphFact.AddMigrationCandidate( device, destinationSolutionGraph );
            }
            // DeviceMigratedFact is inserted even when no choice was selected, so the device is
            // marked as handled either way.
            FactLocator.Insert( new DeviceMigratedFact( device ), this );
        }
    }
}
