/*
 * Closes the ScalanceX300 auto stage once four prerequisites are marked done:
 * ArticleInWrongDeviceTypeRule from GeneralInitial, plus NotExistsRackAutoRule,
 * SetRackInfoAutoRule and CreateDc24VoltNetworkInterfaceAutoRule from this namespace. When stops
 * at the first prerequisite that is not yet done and returns false. Once all of them pass, Then
 * marks this rule done.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto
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

            if (!IsDone<NotExistsRackAutoRule>())
            {
                return false;
            }

            if (!IsDone<SetRackInfoAutoRule>())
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
