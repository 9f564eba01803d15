/*
 * Adds a text option for the migrated device's name to the general option group, once per run.
 * When() stops the rule once an OptionRulePassedFact for it exists. Then() inserts that fact after
 * adding the option, so the option is created a single time. The option's placeholder is the
 * default name computed for the first device of the first migration source fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Global
{
    public class MigratedDeviceNameRule : BaseOptionsPhaseRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The passed fact inserted at the end of Then() is checked here, so the option is not
            // added to the general group a second time.
            if (FactLocator.Exists<OptionRulePassedFact<MigratedDeviceNameRule>>(this))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that the option groups and the general group exist, adds the name option to
        /// the general group, then marks the rule as passed.
        /// </summary>
        public override void Then()
        {
            // The base phase work runs before any option is resolved or added.
            base.Then();

            OptionGroupsFact optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionGroupsFact == null)
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            OptionGroup generalGroup = ModelQueryHelper.GetIdentifiable(optionGroupsFact.OptionGroups, Ids.General_Group) as OptionGroup;
            if (generalGroup == null)
            {
                throw new MigrationException("No General_Group in OptionGroupsFact");
            }

            generalGroup.AddIdentifiable(CreateMigratedDeviceNameOption());

            FactLocator.Insert(new OptionRulePassedFact<MigratedDeviceNameRule>(), this);
        }

        private Option CreateMigratedDeviceNameOption()
        {
            // First() throws if there is no MigrationSourceFact or if its device list is empty, so
            // this rule needs at least one source device. The culture comes from the global scope,
            // not from this rule's facts.
            string migratedDeviceNamePlaceholder = DeviceMigrationHelper.GetDefaultMigratedDeviceName(FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.First(), FactLocator.ResolveGlobal<System.Globalization.CultureInfo>(),
                ProductService);
            return MigrationFactory.CreateTextOption(Ids.MigrationOption_MigratedDeviceName, "Migration.MigratedDeviceName", migratedDeviceNamePlaceholder);
        }
    }
}
