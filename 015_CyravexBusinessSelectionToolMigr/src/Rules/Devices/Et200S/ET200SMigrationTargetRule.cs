/*
 * Adds the ET200S migration target list to the general option group when the first migration
 * source contains an ET200_S device. Its only value, ET 200SP, is preselected, which is what lets
 * Et200SCreateDeviceRule's When() succeed. The rule runs once: Then() inserts an
 * OptionRulePassedFact, and When() returns false as soon as that fact exists.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200S
{
    public class Et200SMigrationTargetRule : BaseMigrationRule
    {
        public override bool When()
        {
            if(!base.When())
            {
                return false;
            }

            if(FactLocator.Exists<OptionRulePassedFact<Et200SMigrationTargetRule>>(this))
            {
                //rule already applied
                return false;
            }

            // First() throws if no MigrationSourceFact exists.
            return FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "ET200_S");
        }

        public override void Then()
        {
            base.Then();
            var optionGroups = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionGroups == null)
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            var generalGroup = optionGroups.OptionGroups.GetIdentifiable(Ids.General_Group) as OptionGroup;

            if (generalGroup == null)
            {
                throw new MigrationException("No General_Group in OptionGroupsFact");
            }

            generalGroup.AddIdentifiable(CreateMigrationTargetListOption());

            // Without this fact When() would stay true, and each firing would add another target
            // list.
            FactLocator.Insert(new OptionRulePassedFact<Et200SMigrationTargetRule>(), this);
        }

        private static Option CreateMigrationTargetListOption()
        {
            var option = MigrationFactory.CreateSingleSelectionListOption(Ids.ET200S_MigrationTargetChoice, "Migration.MigrationTargetET200S");

            var et200SP = MigrationFactory.CreateSelectionOption(Ids.ET200S_MigrationTarget_ET200SP, "ET 200SP");
            // With a single preselected value the list starts with ET 200SP chosen, so there is a
            // target before the user acts.
            et200SP.IsSelected = true;

            option.AddValues(et200SP);

            return option;
        }
    }
}
