/*
 * Creates target devices for the ET200_M devices in the first migration source, based on the
 * selected entries of the ET200M target choice. When() is true only when such a device exists and
 * at least one target value is selected. It also stores the OptionGroupsFact in WhenResults, and
 * Then() reads it back through GetWhenResultObjects. Then() looks up the target choice again and
 * passes each ET200_M device, together with a name from GetSafeMigratedDeviceName, to the
 * inherited MigrateToTargetDevices.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200M
{
    public class Et200MCreateDeviceRule : BaseEt200CreateDeviceRule
    {
        #region augment

        public override void Then()
        {
            base.Then();
            var optionGroups = GetWhenResultObjects<OptionGroupsFact>().FirstOrDefault();
            if (optionGroups == null)
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            // Looked up by the id that Et200MMigrationTargetRule gives its target list; a missing
            // or differently typed option ends in MigrationException.
            var targetChoice = optionGroups.OptionGroups.GetIdentifiable(Ids.ET200M_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
            if (targetChoice == null)
            {
                throw new MigrationException("No MultiSelectionListOption for target choice");
            }

            var device = FactLocator.Resolve<MigrationSourceFact>(this).FirstOrDefault();

            // This loops over the ET200_M devices in the first source fact.
            foreach(var migrationDevice in device.Devices.Where(dev => dev.DeviceTypeId == "ET200_M"))
            {
                MigrateToTargetDevices(targetChoice, migrationDevice, GetSafeMigratedDeviceName(optionGroups,migrationDevice));
            }
        }

        public override bool When()
        {
            if(!base.When())
            {
                return false;
            }
            var device = FactLocator.Resolve<MigrationSourceFact>(this).First();
            var hasET200MInput=device.Devices.Any(dev => dev.DeviceTypeId == "ET200_M");

            var optionGroups = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            var targetChoice = optionGroups.OptionGroups.GetIdentifiable(Ids.ET200M_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
            // The constraint is added before the checks below, so the option groups are recorded
            // even when When() returns false.
            WhenResults.Add(new RuleConstraint(optionGroups, this));
            if (hasET200MInput && targetChoice != null)
            {
                // Any selected value is enough here; which targets are actually built is decided
                // inside MigrateToTargetDevices.
                return targetChoice.Values.Any(vo=>vo.IsSelected);
            }

            return false;
        }
        #endregion
    }
}
