/*
 * Offers a single-selection list of migration targets for ET200_ECO source devices and places it
 * in the general option group. The list holds two choices, ET 200AL preselected and ET 200eco PN,
 * and is shown expanded. Then() throws MigrationException if the OptionGroupsFact or its general
 * group is missing. It records an OptionRulePassedFact that makes later When() calls return false,
 * so the list is added at most once.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200Eco
{
    public class Et200EcoMigrationTargetRule : BaseMigrationRule
    {
        /// <summary>
        /// Builds a new option on every call, with fresh selection values, so no state is shared
        /// between runs.
        /// </summary>
        private static Option CreateMigrationTargetListOption()
        {
            var option = MigrationFactory.CreateSingleSelectionListOption(
                Ids.ET200Eco_MigrationTargetChoice,
                "Migration.MigrationTargetET200Eco");

            var et200AL = GetMigrationTargetOptionEt200Et200Al();
            // Preselecting ET 200AL gives the list a default answer before the user makes any
            // choice.
            et200AL.IsSelected = true;

            var et200eco = GetMigrationTargetOptionEt200EcoPn();

            option.AddValues(et200AL, et200eco);
            // Only affects how the option is shown; the selection state is set on the values
            // themselves.
            option.ShowExpanded = true;

            return option;
        }

        private static ISelectionOption GetMigrationTargetOptionEt200EcoPn()
        {
            return
                MigrationFactory.CreateSelectionOption(Ids.ET200Eco_MigrationTarget_ET200EcoPn,
                    "ET 200eco PN");
        }

        private static ISelectionOption GetMigrationTargetOptionEt200Et200Al()
        {
            return
                MigrationFactory.CreateSelectionOption(Ids.ET200Eco_MigrationTarget_ET200Al,
                    "ET 200AL");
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

            FactLocator.Insert(new OptionRulePassedFact<Et200EcoMigrationTargetRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (FactLocator.Exists<OptionRulePassedFact<Et200EcoMigrationTargetRule>>(this))
            {
                //rule already applied
                return false;
            }

            // First() throws when no MigrationSourceFact exists, rather than returning false.
            return FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "ET200_ECO");
        }
    }
}
