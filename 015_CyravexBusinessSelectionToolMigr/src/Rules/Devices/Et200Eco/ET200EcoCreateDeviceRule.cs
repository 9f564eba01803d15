/*
 * Migrates ET200_ECO source devices once the user has picked a target. When checks that the
 * migration source holds at least one ET200_ECO device and that the target choice option has a
 * selected value, and it stores the option groups fact as a constraint either way. Then reads that
 * fact back, fetches the target choice option, and migrates each ET200_ECO device under a name
 * taken from the option groups.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200Eco
{
    /// <summary>
    /// Migrates the ET200 eco stations to the chosen target families (ET 200eco PN, ET 200AL).
    /// </summary>
    public class Et200EcoCreateDeviceRule : BaseEt200CreateDeviceRule
    {
        #region augment

        public override void Then()
        {
            base.Then();
            var optionGroups = GetWhenResultObjects<OptionGroupsFact>().FirstOrDefault();
            if (optionGroups == null)
            {
                // Then depends on the constraint that When adds; without it the rule can't
                // continue, so it throws.
                throw new MigrationException("No OptionGroupsFact");
            }

            // The option must be a ValuesOption of selection options; any other type gives null,
            // and the next check throws.
            var targetChoice = optionGroups.OptionGroups.GetIdentifiable(Ids.ET200Eco_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
            if (targetChoice == null)
            {
                throw new MigrationException("No MultiSelectionListOption for target choice");
            }

            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).FirstOrDefault();

            foreach (var migrationDevice in sourceFact.Devices.Where(dev => dev.DeviceTypeId == "ET200_ECO"))
            {
                MigrateToTargetDevices(targetChoice, migrationDevice, GetSafeMigratedDeviceName(optionGroups, migrationDevice));
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            var hasEt200EcoInput = sourceFact.Devices.Any(dev => dev.DeviceTypeId == "ET200_ECO");

            var optionGroups = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            var targetChoice = optionGroups.OptionGroups.GetIdentifiable(Ids.ET200Eco_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
            WhenResults.Add(new RuleConstraint(optionGroups, this));
            if (hasEt200EcoInput && targetChoice != null)
            {
                // Only a selected value makes the rule fire; a target choice with nothing selected
                // returns false.
                return targetChoice.Values.Any(vo => vo.IsSelected);
            }

            return false;
        }
        #endregion
    }
}
