/*
 * Offers the S7_400 migration target choice in the General group once, when the source has an
 * S7_400 device. The choice holds a single value, Controller-1500, already selected.
 * MigrationAlternativesOptionRule looks this option up by Ids.S7400_MigrationTargetChoice when no
 * earlier family's choice is present.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7400
{
    public class S7400MigrationTargetRule : BaseOptionsPhaseRule
    {
        private static Option CreateMigrationTargetListOption()
        {
            var option = MigrationFactory.CreateSingleSelectionListOption(Ids.S7400_MigrationTargetChoice,
                "Migration.MigrationTargetS7400");
            var item = MigrationFactory.CreateSelectionOption(Ids.S7400_MigrationTarget_S71500,
                "Controller-1500");
            // Pre-selected, so GetMigrationTarget in MigrationAlternativesOptionRule finds a
            // selected value when this is the choice it picks up.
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
            FactLocator.Insert(new OptionRulePassedFact<S7400MigrationTargetRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (FactLocator.Exists<OptionRulePassedFact<S7400MigrationTargetRule>>(this))
            {
                return false;
            }

            // First throws if no MigrationSourceFact exists.
            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            // The device type is compared with the exact string "S7_400", so other spellings do
            // not match.
            return sourceFact.Devices.Any(device => device.DeviceTypeId == "S7_400");
        }
    }
}
