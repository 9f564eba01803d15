/*
 * Offers the S7_300 migration target choice in the General group once, when the source has an
 * S7_300 device. The choice holds a single value, Controller-1500, already selected.
 * S7300CreateDeviceRule and MigrationAlternativesOptionRule later look this option up by
 * Ids.S7300_MigrationTargetChoice.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300
{
    public class S7300MigrationTargetRule : BaseOptionsPhaseRule
    {
        private static Option CreateMigrationTargetListOption()
        {
            var option = MigrationFactory.CreateSingleSelectionListOption(Ids.S7300_MigrationTargetChoice,
                "Migration.MigrationTargetS7300");
            var item = MigrationFactory.CreateSelectionOption(Ids.S7300_MigrationTarget_S71500,
                "Controller-1500");
            // Pre-selecting the only value means a selected item exists from the start, which
            // S7300CreateDeviceRule.When requires before it fires.
            item.IsSelected = true;
            option.AddValues(item);
            return option;
        }

        public override void Then()
        {
            base.Then();
            var optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionGroupsFact.IsNull())
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            var optionGroup = optionGroupsFact.OptionGroups.GetIdentifiable(Ids.General_Group) as OptionGroup;
            if (optionGroup.IsNull())
            {
                throw new MigrationException("No General_Group in OptionGroupsFact");
            }

            //Main Content
            // ReSharper disable once UseIndexedProperty
            optionGroup.AddIdentifiable(CreateMigrationTargetListOption());

            // Inserted last, so When skips the rule from then on; a throw above leaves it out.
            FactLocator.Insert(new OptionRulePassedFact<S7300MigrationTargetRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (FactLocator.Exists<OptionRulePassedFact<S7300MigrationTargetRule>>(this))
            {
                return false;
            }

            // First throws if no MigrationSourceFact exists; the device type must match "S7_300"
            // exactly.
            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            return sourceFact.Devices.Any(device => device.DeviceTypeId == "S7_300");
        }
    }
}
