/*
 * Acts as a completion gate for the ScalanceXM400 auto rules. When succeeds only after base.When
 * holds and six other rules are marked done. Then marks this rule done, so later rules can test
 * for it with IsDone.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto
{
    public class AllAutoRulesCompletedRule:BaseRule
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
            if (!base.When()) { return false; }

            // Returns false at the first prerequisite that is not yet done. The order of these
            // checks does not change the result.
            if (!IsDone<ArticleInWrongDeviceTypeRule>()) { return false; }

            if (!IsDone<NotExistsRackAutoRule>()) { return false; }

            if (!IsDone<SetRackInfoAutoRule>()) { return false; }

            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>()) { return false; }
            
            if (!IsDone<FunctionExtenderAutoRule>()) { return false; }
                        
            if (!IsDone<PowerSupplyExtenderAutoRule>()) { return false; }
            
            return true;
        }
    }
}
