/*
 * Builds the "other restrictions" header option group that device restriction rules offer during
 * the options phase. CreateRestrictionOptions first checks that the source graph holds a device
 * and then creates the header group. It adds an integer maximum-width option, a single-choice
 * orientation list and two integer temperature bounds, in that order. Subclasses attach the
 * returned group to their own option tree.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices
{
    public class BaseDeviceRestrictionOptionsRule: BaseOptionsPhaseRule
    {
        private static void AddMaxWidthOption( OptionGroup restrictionOptions )
        {
            // The width option accepts integers from 0 to 10000.
            restrictionOptions.AddIdentifiable( MigrationFactory.CreateIntegerOption( Ids.MigrationOption_MaxDeviceWidth, "Migration.MaxDeviceWidth", null, 0,
                                                                                      10000 ) );
        }


        private static void AddOrientationOption( HeaderOptionGroup restrictionOptions )
        {
            SingleSelectionListOption deviceOrientationOption = MigrationFactory.CreateSingleSelectionListOption( Ids.MigrationOption_OrientationChoice, "Migration.DeviceOrientation" );
            restrictionOptions.AddIdentifiable( deviceOrientationOption );

            ISelectionOption horizontalOrientationChoice = MigrationFactory.CreateSelectionOption( Ids.MigrationOption_Orientation_Horizontal, "Migration.DeviceOrientationHorizontal" );
            // Horizontal is preselected, so the orientation list already has a choice before the
            // user touches it; vertical is added unselected.
            horizontalOrientationChoice.IsSelected = true;

            deviceOrientationOption.AddValues( new[] {horizontalOrientationChoice} );

            ISelectionOption verticalOrientationChoice = MigrationFactory.CreateSelectionOption( Ids.MigrationOption_Orientation_Vertical, "Migration.DeviceOrientationVertical" );
            deviceOrientationOption.AddValues( new[] {verticalOrientationChoice} );
        }

        private static void AddTemperatureOptions( HeaderOptionGroup restrictionOptions )
        {
            // Both temperature bounds share the range -100 to 100.
            restrictionOptions.AddIdentifiable( MigrationFactory.CreateIntegerOption( Ids.MigrationOption_TemperatureMin, "Migration.TemperatureMin", null, -100,
                                                                                      100 ) );

            restrictionOptions.AddIdentifiable( MigrationFactory.CreateIntegerOption( Ids.MigrationOption_TemperatureMax, "Migration.TemperatureMax", null, -100,
                                                                                      100 ) );
        }

        protected OptionGroup CreateRestrictionOptions()
        {
            // Only the presence of a device is checked here; if the source graph has no Device,
            // the whole group is refused with a MigrationException.
            Device sourceDevice = SourceSolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
            if ( null == sourceDevice )
            {
                throw new MigrationException( "No source device" );
            }

            // Options are added in the order width, orientation, temperatures, and the group holds
            // them in that order.
            HeaderOptionGroup restrictionOptions = MigrationFactory.CreateHeaderOptionGroup( Ids.MigrationOption_OtherRestrictions_Group, "Migration.OtherRestrictions" );
            AddMaxWidthOption( restrictionOptions );

            AddOrientationOption( restrictionOptions );

            AddTemperatureOptions( restrictionOptions );

            return restrictionOptions;
        }
    }
}
