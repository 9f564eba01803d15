/*
 * Adds a feature comparison option to the general option group, once per run, when the first
 * migration source holds an ET200_ECO device. When() checks the base condition, skips if this
 * rule's OptionRulePassedFact already exists, and then looks at the source devices. Then() finds
 * the OptionGroupsFact and its general group and appends an option built from the product
 * service's compare table. It then inserts the passed fact, which makes later When() calls return
 * false.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200Eco
{
    public class Et200EcoDeviceFeaturesCompareRule : BaseMigrationRule
    {
        /// <summary>
        /// Device type ids handed to the product service to build the compare table; the source
        /// type ET200_ECO is not one of them.
        /// </summary>
        private static readonly IEnumerable<string> CompareTargetDeviceTypes = new List<string>{"ET200_AL", "ET200_ECOPN"};

        private const string DeviceFeaturesCompareOptionId = "Migration.DeviceFeaturesCompare";

        private Option CreateDeviceFeaturesCompareOption()
        {
            // The table is fetched each time the option is built, so it holds whatever the product
            // service returns at that moment.
            var table = ProductService.GetDevicesFeaturesCompareDataTable(CompareTargetDeviceTypes);
            return MigrationFactory.CreateFeatureCompareOption(
                Ids.ET200Eco_MigrationTargetDevicesFeatureCompare,
                DeviceFeaturesCompareOptionId, 
                table);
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

            generalGroup.AddIdentifiable(CreateDeviceFeaturesCompareOption());

            // Without this fact When() would stay true and a second compare option could be added
            // to the same group.
            FactLocator.Insert(new OptionRulePassedFact<Et200EcoDeviceFeaturesCompareRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (FactLocator.Exists<OptionRulePassedFact<Et200EcoDeviceFeaturesCompareRule>>(this))
            {
                //rule already applied
                return false;
            }

            // First() throws if no MigrationSourceFact has been inserted; one ET200_ECO device in
            // that fact is enough.
            return FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "ET200_ECO");
        }
    }
}
