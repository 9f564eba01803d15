/*
 * Migrates each S7_300 source device to the target chosen in the S7300 target choice option. When
 * fires only if base.When passes, an S7_300 device exists and the choice option has a selected
 * value. It also records the OptionGroupsFact as a RuleConstraint. Then reads that fact back
 * through GetWhenResultObjects instead of resolving it again.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300
{
    public class S7300CreateDeviceRule : BaseS7x00CreateDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            // First throws if no MigrationSourceFact is present.
            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            var hasDeviceType = sourceFact.Devices.Any(device => device.DeviceTypeId == "S7_300");
            var optionsGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            var targetChoiceOption = optionsGroupsFact.OptionGroups.GetIdentifiable(Ids.S7300_MigrationTargetChoice)
                as ValuesOption<ISelectionOption>;
            // Added before the result is decided, so the constraint is recorded even when When
            // returns false.
            WhenResults.Add(new RuleConstraint(optionsGroupsFact, this));

            if (hasDeviceType && targetChoiceOption.IsNotNull())
            {
                return targetChoiceOption.Values.Any(vo => vo.IsSelected);
            }
            return false;
        }

        public override void Then()
        {
            base.Then();
            var optionsGroupsFact = GetWhenResultObjects<OptionGroupsFact>().FirstOrDefault();
            if (optionsGroupsFact.IsNull())
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            var targetChoiceOption = optionsGroupsFact.OptionGroups.GetIdentifiable(Ids.S7300_MigrationTargetChoice)
                as ValuesOption<ISelectionOption>;
            if (targetChoiceOption.IsNull())
            {
                throw new MigrationException("No SingleSelectionListOption for target choice");
            }

            var migrationSourceFact = FactLocator.Resolve<MigrationSourceFact>(this).FirstOrDefault();
            // Only S7_300 source devices are migrated here, and all of them go to
            // the same selected target.
            foreach (var device in migrationSourceFact.Devices.Where(device => device.DeviceTypeId == "S7_300"))
            {
                // FirstOrDefault gives null when nothing is selected; When passed only after it
                // saw a selected value.
                var targetId = targetChoiceOption.Values.FirstOrDefault(item => item.IsSelected).Id;
                MigrateToTargetDevices(
                    targetId, device, GetSafeMigratedDeviceName(optionsGroupsFact, device));
            }
        }
    }
}
