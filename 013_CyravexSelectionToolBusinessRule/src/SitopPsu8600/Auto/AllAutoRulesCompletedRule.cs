/*
 * Reports that the SitopPsu8600 automatic phase is over. When succeeds only if base.When passes
 * and a passed fact exists for each of four auto rules: wrong rack, rack length, missing rack and
 * main article. Then inserts a passed fact for this rule. Three rules in this document resolve
 * that fact before they run, which orders them after the auto rules.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto {
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;
    using System.Linq;

    public class AllAutoRulesCompletedRule : BaseRule {
        public AllAutoRulesCompletedRule() {
            this.RuleType = "Auto";
        }
        public override void Then() {
            base.Then();
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            // FirstOrDefault() == null means no passed fact of that type exists yet. The four
            // lookups short-circuit in this order, so the first missing fact returns false.
            if (this.FactLocator.Resolve<IRulePassedFact<WrongRackAutoRule>>(this).FirstOrDefault() == null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<SetMainArticleAutoRule>>(this).FirstOrDefault() == null) {
                return false;
            }
            return true;
        }
    }
}
