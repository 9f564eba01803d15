/*
 * Creates target devices for the ET200_S devices found across all migration source facts, using
 * the ET200S target choice. When() gathers the devices, the OptionGroupsFact and the target
 * choice, and returns false if any of them is missing or no value is selected. Only after these
 * checks pass does it store all three in WhenResults. Then() reads them back by type through
 * GetWhenResultObjects and throws MigrationException for any that is absent. It then passes each
 * device, with a name from GetSafeMigratedDeviceName, to the inherited MigrateToTargetDevices.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200S
{
    public class Et200SCreateDeviceRule : BaseEt200CreateDeviceRule
    {
        #region augment

        public override void Then()
        {
            base.Then();
            // This is the deferred device query stored by When(), so enumerating it runs the
            // filter again over the source facts.
            var devices = GetWhenResultObjects<IEnumerable<Device>>().FirstOrDefault();

            if (devices == null)
            {
                throw new MigrationException("no devices of typ et200s");
            }

            var optionGroups = GetWhenResultObjects<OptionGroupsFact>().FirstOrDefault();
            if (optionGroups == null)
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            var chooseTargetDevices = GetWhenResultObjects<ValuesOption<ISelectionOption>>().FirstOrDefault();
            if (chooseTargetDevices == null)
            {
                throw new MigrationException("No types of target devices set.");
            }

            foreach (var device in devices)
            {
                MigrateToTargetDevices(chooseTargetDevices, device, GetSafeMigratedDeviceName(optionGroups,device));
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // An empty list means no source was inserted; unlike the sibling rules, this returns
            // false instead of throwing.
            var factValues = FactLocator.Resolve<MigrationSourceFact>(this).ToList();
            if (!factValues.Any())
            {
                return false;
            }

            // Devices are taken from every MigrationSourceFact, not just the first as in the
            // ET200_M rule.
            var selectedDevices = factValues.SelectMany(fact => fact.Devices).Where(device => device.DeviceTypeId == "ET200_S");

            if (!selectedDevices.Any())
            {
                return false;
            }

            var optionGroups = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();

            if (optionGroups == null)
            {
                return false;
            }

            var targetChoice =
                optionGroups.OptionGroups.GetIdentifiable(Ids.ET200S_MigrationTargetChoice) as
                    ValuesOption<ISelectionOption>;

            // All(!IsSelected) is also true for an empty value list, so a choice with no values
            // counts as nothing selected.
            if (targetChoice == null || targetChoice.Values.All(value => !value.IsSelected))
            {
                return false;
            }

            // Added only after every check has passed, so Then() never sees partial results from a
            // failed When().
            WhenResults.Add(new RuleConstraint(selectedDevices, this));
            WhenResults.Add(new RuleConstraint(optionGroups, this));
            WhenResults.Add(new RuleConstraint(targetChoice, this));
            return true;
        }
        #endregion
    }
}
