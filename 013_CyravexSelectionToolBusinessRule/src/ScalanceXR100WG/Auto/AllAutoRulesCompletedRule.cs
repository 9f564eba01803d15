/*
 * Closes the ScalanceXR100WG auto stage once two prerequisites are marked done:
 * ArticleInWrongDeviceTypeRule from GeneralInitial and this namespace's
 * CreateDc24VoltNetworkInterfaceAutoRule. When stops at the first prerequisite that is not done.
 * Then marks this rule done.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR100WG.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<ArticleInWrongDeviceTypeRule>())
            {
                return false;
            }

            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
            {
                return false;
            }

            return true;
        }
    }
}
