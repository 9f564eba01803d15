/*
 * Adds the inherited device restriction options to the general option group once, when the first
 * migration source contains an ET200_M device. Then() throws MigrationException if the
 * OptionGroupsFact or its general group is missing. It marks completion with an
 * OptionRulePassedFact, which When() checks before anything else.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200M
{
    public class Et200MDeviceRestrictionOptionsRule: BaseDeviceRestrictionOptionsRule
    {
        #region augment
        public override void Then()
        {
            base.Then();
            var optionGroups = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if(optionGroups == null)
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            var generalGroup = optionGroups.OptionGroups.GetIdentifiable(Ids.General_Group) as OptionGroup;

            if(generalGroup == null)
            {
                throw new MigrationException("No General_Group in OptionGroupsFact");
            }

            // The options come from CreateRestrictionOptions in the base class and are added with
            // 99 as the second argument.
            generalGroup.AddIdentifiable(CreateRestrictionOptions(),99);

            FactLocator.Insert(new OptionRulePassedFact<Et200MDeviceRestrictionOptionsRule>(),this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (FactLocator.Exists<OptionRulePassedFact<Et200MDeviceRestrictionOptionsRule>>(this))
            {
                //rule already applied
                return false;
            }

            // First() throws if no MigrationSourceFact has been inserted.
            return FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "ET200_M");
        }

        #endregion
    }
}
