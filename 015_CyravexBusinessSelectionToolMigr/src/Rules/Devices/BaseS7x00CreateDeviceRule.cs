/*
 * Migrates S7 family devices to a single chosen target through the S7-1500 migration helper.
 * MigrateToTargetDevices clears any earlier candidates for the device and builds one new solution
 * graph through the base class. It then records that graph as the device's candidate and marks the
 * device as migrated. MigrateSpecificDevice is called back during that graph build; it resolves
 * the option groups and the global culture and passes them, with the graphs and mappings, to the
 * helper.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices
{
    public abstract class BaseS7x00CreateDeviceRule: BaseCreateDeviceRule
    {
        protected void MigrateToTargetDevices( Ids selectedMigrationTarget, Device device, string migratedDeviceName )
        {
            var migratedSolutionGraphFact = FactLocator.Resolve<MigratedSolutionGraphFact>( this ).FirstOrDefault();
            if ( null == migratedSolutionGraphFact )
            {
                throw new MigrationException( "No MigratedSolutionGraphFact" );
            }

            // Clearing first means a repeated run leaves exactly one candidate for the device
            // instead of accumulating graphs.
            migratedSolutionGraphFact.RemoveMigrationCandidatesForSourceDevice( device );

            var destinationSolutionGraph = MigrateDeviceAsNewSolutionGraph( device, selectedMigrationTarget, migratedDeviceName );
            migratedSolutionGraphFact.AddMigrationCandidate( device, destinationSolutionGraph );
            FactLocator.Insert( new DeviceMigratedFact( device ), this );
        }

        protected override void MigrateSpecificDevice( Device sourceDevice,
                                                       string migratedDeviceName,
                                                       string targetDeviceType,
                                                       ISolutionGraph migratedSolutionGraph,
                                                       Project destinationProject,
                                                       Dictionary<string, MigrationTargetInfo> migrationMappings )
        {
            CultureInfo globalCurentCuture = FactLocator.ResolveGlobal<CultureInfo>();

            // A missing option groups fact raises MigrationException; the option groups themselves
            // are handed to the helper.
            var optionsGroupsFact = FactLocator.Resolve<OptionGroupsFact>( this ).FirstOrDefault();
            if ( null == optionsGroupsFact )
            {
                throw new MigrationException( "No OptionGroupsFact" );
            }

            // The type is logged before the name here, and the name alone is logged on completion.
            Logger.Info( string.Format( "Migrating device {1} '{0}':", sourceDevice.Name, sourceDevice.DeviceTypeId ), this );
            S71500MigrationHelper.MigrateDevice( migratedDeviceName, ProductService, MigrationInfoManager,
                                                 Logger, sourceDevice,
                                                 SourceSolutionGraph, migratedSolutionGraph, destinationProject, migrationMappings, optionsGroupsFact.OptionGroups, globalCurentCuture );
            Logger.Info( string.Format( "Migration completed for source device '{0}'.", sourceDevice.Name ), this );
        }
    }
}
