/*
 * Turns one source device into a new solution graph that holds the migrated device, and supplies
 * the name for that device. MigrateDeviceAsNewSolutionGraph builds an empty graph with a solution
 * and a project. It then gets the source-to-target mappings and lets the migration alternatives
 * option group adjust them. Finally it hands everything to the subclass through
 * MigrateSpecificDevice, which fills the graph. GetSafeMigratedDeviceName reads the name option
 * and otherwise falls back to a default built from the device, the global culture and the product
 * service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices
{
    public abstract class BaseCreateDeviceRule: BaseCreateMigrationRule
    {
        /// <summary>
        /// Implemented per device family; it must fill migratedSolutionGraph and destinationProject
        /// from sourceDevice, using mappings that already reflect any chosen alternatives.
        /// </summary>
        protected abstract void MigrateSpecificDevice(Device sourceDevice,
                                                      string migratedDeviceName,
                                                      string targetDeviceType,
                                                      ISolutionGraph migratedSolutionGraph,
                                                      Project destinationProject,
                                                      Dictionary<string, MigrationTargetInfo> migrationMappings);
        protected ISolutionGraph MigrateDeviceAsNewSolutionGraph( Device sourceDevice, Ids selectedMigrationTarget, String migratedDeviceName )
        {
            var destinationSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject( "MIGRATED_SOLUTION", migratedDeviceName );

            // FirstOrDefault yields null if the factory graph has no project, and that null is
            // passed on unchanged to MigrateSpecificDevice.
            var destinationProject = destinationSolutionGraph.GetProjects( destinationSolutionGraph.GetSolution() ).FirstOrDefault();
            var migrationMapping   = MigrationMapper.GetMappings( ProductService, sourceDevice, selectedMigrationTarget, SourceSolutionGraph );
            // Alternatives are applied to the mapping dictionary before the device-specific step,
            // so that step sees the adjusted targets.
            HandleMigrationAlternatives( migrationMapping );

            var migrationTargetDeviceType = MigrationMappingHelper.GetTargetDeviceFamilyFromID( selectedMigrationTarget );
            MigrateSpecificDevice( sourceDevice, migratedDeviceName, migrationTargetDeviceType, destinationSolutionGraph, destinationProject, migrationMapping );

            return destinationSolutionGraph;
        }


        /// <summary>
        /// Does nothing when no option groups fact is resolved or the fact lacks the migration
        /// alternatives group; the mappings then stay as the mapper returned them.
        /// </summary>
        private void HandleMigrationAlternatives( Dictionary<string, MigrationTargetInfo> migrationMappings )
        {
            OptionGroupsFact optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>( this ).FirstOrDefault();
            if ( null == optionGroupsFact )
            {
                return;
            }
            OptionGroup migrationAlternativesOptionGroup = optionGroupsFact.OptionGroups.FirstOrDefault( og => og.Id == Ids.MigrationAlternatives_Group );
            if ( null == migrationAlternativesOptionGroup )
            {
                return;
            }

            MigrationMappingHelper.HandleMigrationAlternatives( migrationMappings, migrationAlternativesOptionGroup );
        }


        protected string GetSafeMigratedDeviceName( OptionGroupsFact optionGroupsFact, Device device )
        {
            var currentCulture = FactLocator.ResolveGlobal<CultureInfo>();
            if ( currentCulture == null )
            {
                throw new Exception( "culture info is null" );
            }
            var migratedDeviceNameTextOption = optionGroupsFact.OptionGroups.GetIdentifiable( Ids.MigrationOption_MigratedDeviceName ) as TextOption;
            // A missing name option falls back to the default name, and so does an empty value in
            // the check below.
            if ( null == migratedDeviceNameTextOption )
            {
                return DeviceMigrationHelper.GetDefaultMigratedDeviceName( device, currentCulture, ProductService );
            }
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse; B/C of user can edit the name option manually (it is a text option!) the name can be empty
            if ( !String.IsNullOrEmpty( migratedDeviceNameTextOption.Value ) )
            {
                return migratedDeviceNameTextOption.Value;
            }
            return DeviceMigrationHelper.GetDefaultMigratedDeviceName( device, currentCulture, ProductService );
        }
    }
}
