/*
 * Selects MigrationConsultingSupport devices for the configuration-incomplete handling in
 * BaseSetConfigurationIncompleteAutoRule. Each selected device graph is added to WhenResults as a
 * RuleConstraint, and after the base Then runs, the rule marks itself done.
 */
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.MigrationConsultingSupport.Auto
{
    public class SetConfigurationIncompleteAutoRule : BaseSetConfigurationIncompleteAutoRule
    {
        protected override void OnDeviceSelected(Cyravex.Business.SelectionTool.Model.ISolutionGraph deviceGraph)
        {
            // No property is checked here, so every selected graph becomes a result.
            this.WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
            // This rule marks itself done only after base.Then has returned.
            MarkAsDone<SetConfigurationIncompleteAutoRule>();
        }
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "MigrationConsultingSupport" == d.DeviceTypeId);
        }
    }
}
