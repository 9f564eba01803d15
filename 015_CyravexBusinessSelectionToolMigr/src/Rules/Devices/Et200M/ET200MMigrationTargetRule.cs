/*
 * Adds two single-selection options to the general option group when the first migration source
 * contains an ET200_M device. The first is the migration target choice, whose one value, ET 200MP,
 * is preselected. The second chooses between 2.5mm and standard modules, with 2.5mm preselected.
 * When() returns false once the rule's OptionRulePassedFact exists. The target choice uses the id
 * that Et200MCreateDeviceRule looks up.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200M
{
    public class Et200MMigrationTargetRule : BaseMigrationRule
    {
        public override bool When()
        {
            if(!base.When())
            {
                return false;
            }
            
            // The passed fact is inserted at the end of Then(), so this check keeps the two
            // options from being added twice.
            if(FactLocator.Exists<OptionRulePassedFact<Et200MMigrationTargetRule>>(this))
            {
                //rule already applied
                return false;
            }

            return FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "ET200_M");
        }

        public override void Then()
        {
            //user selection for 2.5mm supported modules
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
            // The 2.5mm list uses ET200MP ids although it is offered for ET200_M sources; both
            // lists land in the same group.
            generalGroup.AddIdentifiable(Create25mmListOption());

            FactLocator.Insert(new OptionRulePassedFact<Et200MMigrationTargetRule>(), this);
        }

        private static Option Create25mmListOption()
        {
            var option = MigrationFactory.CreateSingleSelectionListOption(Ids.ET200MP_25MMModulesChoice, "Migration.TryUse25MMModules");

            var target_25mm = MigrationFactory.CreateSelectionOption(Ids.ET200MP_25MMModules_25MM, "Migration.25MM.Use25MM");
            // The 2.5mm value is the default answer; the standard value starts unselected.
            target_25mm.IsSelected = true;
            option.AddValues(target_25mm);

            var target_standard = MigrationFactory.CreateSelectionOption(Ids.ET200MP_25MMModules_Standard, "Migration.25MM.UseStandard");
            option.AddValues(target_standard);

            return option;
        }

        private static Option CreateMigrationTargetListOption()
        {
            var option = MigrationFactory.CreateSingleSelectionListOption(Ids.ET200M_MigrationTargetChoice, "Migration.MigrationTargetET200M");

            var et200MP = MigrationFactory.CreateSelectionOption(Ids.ET200M_MigrationTarget_ET200MP, "ET 200MP");
            // The only value, preselected, so the list has a selected target from the start, which
            // the create-device rule's When() requires.
            et200MP.IsSelected = true;

            option.AddValues(et200MP);

            return option;
        }
    }
}
