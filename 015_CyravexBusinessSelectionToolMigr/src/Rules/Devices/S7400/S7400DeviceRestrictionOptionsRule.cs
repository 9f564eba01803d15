/*
 * Adds the restriction option group under the general group during the options phase, when the
 * source holds an S7_400 device. Then inserts an OptionRulePassedFact typed on this rule. When
 * returns false once that fact exists, so the group is added at most once while the fact remains.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7400
{
    public class S7400DeviceRestrictionOptionsRule: BaseDeviceRestrictionOptionsRule
    {
        public override void Then()
        {
            base.Then();
            // The general group must already exist; without it, or without the option groups fact,
            // a MigrationException stops the rule.
            OptionGroupsFact optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>( this ).FirstOrDefault();
            if ( null == optionGroupsFact )
            {
                throw new MigrationException( "No OptionGroupsFact" );
            }
            OptionGroup generalOptions = optionGroupsFact.OptionGroups.GetIdentifiable( Ids.General_Group ) as OptionGroup;
            if ( null == generalOptions )
            {
                throw new MigrationException( "No General_Group in OptionGroupsFact" );
            }

            generalOptions.AddIdentifiable( CreateRestrictionOptions(), 99 );

            FactLocator.Insert( new OptionRulePassedFact<S7400DeviceRestrictionOptionsRule>(), this );
        }
        public override bool When()
        {
            if ( !base.When() )
            {
                return false;
            }

            if ( FactLocator.Exists<OptionRulePassedFact<S7400DeviceRestrictionOptionsRule>>( this ) )
            {
                return false;
            }

            var migrationSource = FactLocator.Resolve<MigrationSourceFact>( this ).First();

            // A single S7_400 device is enough; the rule adds one shared group, not one group per
            // device.
            return ( migrationSource.Devices.Any( device => device.DeviceTypeId == "S7_400" ) );
        }
    }
}
