/*
 * Adds the base class's restriction options to the General group once, when the source has an
 * S7_300 device. When stops firing after Then inserts its OptionRulePassedFact. Then throws a
 * MigrationException if the OptionGroupsFact or its General_Group is missing.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300
{
    public class S7300DeviceRestrictionOptionsRule : BaseDeviceRestrictionOptionsRule
    {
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
            optionGroup.AddIdentifiable(CreateRestrictionOptions(), 99);

            // Reached only after both lookups above succeed; a throw leaves the passed fact out,
            // so When still sees the rule as not passed.
            FactLocator.Insert(new OptionRulePassedFact<S7300DeviceRestrictionOptionsRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (FactLocator.Exists<OptionRulePassedFact<S7300DeviceRestrictionOptionsRule>>(this))
            {
                return false;
            }

            // First throws if no MigrationSourceFact exists.
            var sourceFact = FactLocator.Resolve<MigrationSourceFact>(this).First();
            return sourceFact.Devices.Any(device => device.DeviceTypeId == "S7_300");
        }
    }
}
