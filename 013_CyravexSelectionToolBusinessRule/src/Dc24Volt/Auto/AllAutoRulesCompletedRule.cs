/*
 * Acts as a gate rule: it fires only after five named auto rules have each been marked done, and
 * its action marks the rule itself done so later rules can test for it. The status rule in this
 * document checks this marker before it reports anything.
 */
namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            this.MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Each prerequisite is checked in turn, and the first one not yet done stops the
            // evaluation.
            if (!this.IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
            {
                return false;
            }

            if (!this.IsDone<SetDefaultValuesAutoRule>())
            {
                return false;
            }

            if (!this.IsDone<UpdatePsPropertiesAutoRule>())
            {
                return false;
            }

            if (!this.IsDone<ChangeRedundancyModuleAutoRule>())
            {
                return false;
            }

            if (!this.IsDone<CalculateDc24VoltErrorStatusAutoRule>())
            {
                return false;
            }

            return true;
        }
    }
}
