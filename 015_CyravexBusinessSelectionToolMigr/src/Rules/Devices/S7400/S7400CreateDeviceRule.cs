/*
 * Fires for S7_400 source devices once a target is selected in the S7-400 target choice, and then
 * migrates each such device. When records the option groups fact as a rule constraint. Then reads
 * it back through GetWhenResultObjects instead of resolving it again.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7400
{
	/// <summary>
	/// Migrates every S7_400 source device to the target selected in the S7-400 target choice.
	/// </summary>
	public class S7400CreateDeviceRule: BaseS7x00CreateDeviceRule
	{
		/// <inheritdoc />
		public override bool When()
		{
			if ( !base.When() )
			{
				return false;
			}

			// First, unlike FirstOrDefault, throws when no MigrationSourceFact is resolved, so a
			// source fact must exist before this rule is evaluated.
			var migrationSource = FactLocator.Resolve<MigrationSourceFact>( this ).First();
			var hasS7400        = migrationSource.Devices.Any( device => device.DeviceTypeId == "S7_400" );

			OptionGroupsFact someOptionGroupFact = FactLocator.Resolve<OptionGroupsFact>( this ).FirstOrDefault();
			var              migrationTargetChoice = someOptionGroupFact.OptionGroups.GetIdentifiable( Ids.S7400_MigrationTargetChoice ) as ValuesOption<ISelectionOption>;

			// The constraint is added before the device and choice checks, so it is recorded even
			// when When returns false.
			WhenResults.Add( new RuleConstraint( someOptionGroupFact, this ) );

			if ( hasS7400 && ( null != migrationTargetChoice ) )
			{
				// At least one value must be selected; with no selection the rule does not fire,
				// which keeps the FirstOrDefault in Then from yielding null.
				return migrationTargetChoice.Values.Any( vo => vo.IsSelected );
			}

			return false;
		}

		/// <inheritdoc />
		public override void Then()
		{
			base.Then();

			OptionGroupsFact someOptionGroupFact = GetWhenResultObjects<OptionGroupsFact>().FirstOrDefault();
			if ( null == someOptionGroupFact )
			{
				throw new MigrationException( "No OptionGroupsFact" );
			}

			var migrationTargetChoice = someOptionGroupFact.OptionGroups.GetIdentifiable( Ids.S7400_MigrationTargetChoice ) as ValuesOption<ISelectionOption>;
			if ( null == migrationTargetChoice )
			{
				throw new MigrationException( "No SingleSelectionListOption for target choice" );
			}

			Cyravex.Business.SelectionTool.Migration.Facts.MigrationSourceFact source = FactLocator.Resolve<MigrationSourceFact>( this ).FirstOrDefault();
			foreach ( var device in source.Devices.Where( device => device.DeviceTypeId == "S7_400" ) )
			{
				// Every S7_400 device goes to the first selected target. Each gets its own name,
				// resolved per device.
				MigrateToTargetDevices( migrationTargetChoice.Values.FirstOrDefault( item => item.IsSelected ).Id, device, GetSafeMigratedDeviceName( someOptionGroupFact, device ) );
			}
		}
	}
}
