/*
 * Acts as a completion gate for the LOGO8 auto rules. When succeeds only if the base check passes
 * and a passed fact exists for each of the six listed rules. Then records a passed fact for this
 * rule, which other rules can resolve in turn.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto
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

            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            // A null from FirstOrDefault means that rule has not inserted its passed fact yet, so
            // the check stops at the first missing fact; one fact per rule is enough.
            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null) return false;
            if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null) return false;
            if (FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null) return false;
            if (FactLocator.Resolve<IRulePassedFact<Handle24VFunctionModuleOn230VCpuAutoRule>>(this).FirstOrDefault() == null) return false;
            if (FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null) return false;
            if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null) return false;

            return true;
        }
    }
}
